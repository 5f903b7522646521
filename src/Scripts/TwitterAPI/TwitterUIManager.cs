using System;
using Localization;

namespace TwitterAPI
{
    public static class TwitterUIManager
    {
        public static bool twitterMenuOpened;

        public static event Action<InformationalMessagesFields> OnNewMessageSet;
    }
}
