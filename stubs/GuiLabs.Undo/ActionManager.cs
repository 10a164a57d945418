// Stand-in for GuiLabs.Undo: an undo/redo stack of actions (record = execute and push; undo and redo move
// an action between the two stacks); only the members ParatiePlus uses.
using System.Collections.Generic;

namespace GuiLabs.Undo
{
    /// <summary>An undoable action: Execute runs ExecuteCore, UnExecute runs UnExecuteCore.</summary>
    public abstract class AbstractAction
    {
        public void Execute()
        {
            ExecuteCore();
        }

        public void UnExecute()
        {
            UnExecuteCore();
        }

        protected abstract void ExecuteCore();

        protected abstract void UnExecuteCore();
    }

    /// <summary>Runs actions and keeps the history that undo and redo walk.</summary>
    public class ActionManager
    {
        private readonly Stack<AbstractAction> undoStack = new Stack<AbstractAction>();
        private readonly Stack<AbstractAction> redoStack = new Stack<AbstractAction>();

        /// <summary>Executes the action and records it as the next one to undo; the redo history is dropped.</summary>
        public void RecordAction(AbstractAction action)
        {
            action.Execute();
            undoStack.Push(action);
            redoStack.Clear();
        }

        /// <summary>The actions that can be undone, the next one to undo first.</summary>
        public IEnumerable<AbstractAction> EnumUndoableActions()
        {
            return undoStack.ToArray();
        }

        public void Undo()
        {
            if (undoStack.Count > 0)
            {
                AbstractAction action = undoStack.Pop();
                action.UnExecute();
                redoStack.Push(action);
            }
        }

        public void Redo()
        {
            if (redoStack.Count > 0)
            {
                AbstractAction action = redoStack.Pop();
                action.Execute();
                undoStack.Push(action);
            }
        }

        public void Clear()
        {
            undoStack.Clear();
            redoStack.Clear();
        }
    }
}
