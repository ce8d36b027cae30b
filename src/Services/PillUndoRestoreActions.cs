namespace Ralsarex.ZalviDex.Services
{
    /// <summary>
    /// Describe the actions that can be undone
    /// </summary>
    public enum PillUndoRestoreActions
    {
        /// <summary>
        /// The two pill changes that an undo can reverse.
        /// </summary>
        DELETE, SAVE
    }

}
