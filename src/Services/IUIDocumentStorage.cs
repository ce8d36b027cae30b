namespace Ralsarex.ZalviDex.Services
{
    /// <summary>
    /// IUIDocumentStorage is the Interface that encapsulate the document storage in the device (iCloud)
    /// </summary>
    public interface IUIDocumentStorage
    {
        /// <summary>
        /// Takes no arguments, so the implementation decides what content gets saved.
        /// </summary>
        void SaveFile();
    }
}
