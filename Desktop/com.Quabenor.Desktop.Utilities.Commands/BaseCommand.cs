#region

using System;

#endregion

namespace com.Quabenor.Desktop.Utilities.Commands
{
    /// <summary>
    ///   A named command that knows whether it can execute and runs its work through DoExecute.
    /// </summary>
    public abstract class BaseCommand<TArgs, TResult>
    {
        public enum CommandExecutionType
        {
            Default
        }

        private readonly string _commandName;
        private readonly CommandExecutionType _executionType;
        private bool _canExecute;

        /// <summary>
        ///   Raised when the value of CanExecute changes.
        /// </summary>
        public event EventHandler ExecuteChanged;

        protected BaseCommand(string commandName, CommandExecutionType executionType)
        {
            _commandName = commandName;
            _executionType = executionType;
        }

        public bool CanExecute
        {
            get { return _canExecute; }
            set
            {
                if (_canExecute == value)
                    return;
                _canExecute = value;
                DoExecuteChangeEvent(value);
            }
        }

        public string GetName()
        {
            return _commandName;
        }

        /// <summary>
        ///   Works out whether the command can execute now; the invoker sets CanExecute from it.
        /// </summary>
        public virtual bool CalculateCanExecute()
        {
            return true;
        }

        public virtual TResult Execute()
        {
            return Execute(default(TArgs));
        }

        /// <summary>
        ///   When set, the command cannot execute while it is executing.
        /// </summary>
        public bool AutoChangeCanExecuteOnBusy { get; set; }

        public TResult Execute(TArgs args)
        {
            if (!AutoChangeCanExecuteOnBusy)
                return DoExecute(args);
            CanExecute = false;
            try
            {
                return DoExecute(args);
            }
            finally
            {
                CanExecute = CalculateCanExecute();
            }
        }

        protected abstract TResult DoExecute(TArgs args);

        protected virtual void DoExecuteChangeEvent(bool newValue)
        {
            EventHandler handler = ExecuteChanged;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }
    }
}
