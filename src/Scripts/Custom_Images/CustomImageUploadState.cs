/*
 * Global flag for whether an upload panel is open; the shown event fires only when it is set to
 * true.
 */
namespace CustomImagesUpload
{
    public static class CustomImageUploadState
    {
        public static bool IsOpened;

        public static event System.Action OnCustomImageUploadShown;

        public static void SetOpenedState(bool isOpened)
        {
            IsOpened = isOpened;

            if (IsOpened)
                OnCustomImageUploadShown?.Invoke();
        }
    }
}
