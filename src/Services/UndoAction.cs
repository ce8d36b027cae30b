/*
 * Records a pill-day change for undo, with the kind of action and the local time the record was
 * created.
 */
using System;

namespace Ralsarex.ZalviDex.Services
{
    public class UndoAction
    {
        public PillDay Pill { get; set; }
        public PillUndoRestoreActions Action { get; set; }
        public DateTime ActionTime { get; private set; }
        public UndoAction(PillDay pill, PillUndoRestoreActions action)
        {
            ActionTime = DateTime.Now;
            Pill = pill;
            Action = action;
        }
    }
}
