/*
 * Contract SaveManager drives: Save returns the object written as JSON, and Load receives the
 * object read for SaveDataType, or null.
 */
using System;

namespace Saving
{
    public interface ISavable
    {
        Type SaveDataType { get; }
        void Load(object data);
        object Save();
    }
}
