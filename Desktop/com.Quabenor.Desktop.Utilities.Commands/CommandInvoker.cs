/*
 * Keeps a name-keyed registry of WindowsCommand objects and routes lookup, execution and
 * enabled-state refreshes to them by name. A command enters through AddCommand, which also seeds
 * its CanExecute value, and the other members find it again by the string its GetName returned
 * when it was added. Each lookup by name checks the name first, then either throws or hands the
 * call to the stored command.
 */
#region

using System;
using System.Collections.Generic;

#endregion

namespace com.Quabenor.Desktop.Utilities.Commands
{
    public class CommandInvoker
    {
        /// <summary>
        /// Dictionary.Add throws ArgumentException when a command with the same name is already
        /// registered, so each name is held once; CanExecute is set only after the entry is stored.
        /// </summary>
        public WindowsCommand AddCommand(WindowsCommand commandToAdd)
        {
            if (commandToAdd == null)
                throw new ArgumentNullException("commandToAdd");

            _commands.Add(commandToAdd.GetName(), commandToAdd);

            commandToAdd.CanExecute = commandToAdd.CalculateCanExecute();

            return commandToAdd;
        }

        public WindowsCommand RemoveCommand(WindowsCommand commandToRemove)
        {
            if (commandToRemove == null)
                throw new ArgumentNullException("commandToRemove");

            // The command is disabled before the lookup by name, so the passed object ends up with
            // CanExecute false even if the removal by name then throws.
            commandToRemove.CanExecute = false;

            return RemoveCommand(commandToRemove.GetName());
        }

        public WindowsCommand RemoveCommand(string commandName)
        {
            if (string.IsNullOrEmpty(commandName))
                throw new ArgumentNullException("commandName");

            // The indexer throws KeyNotFoundException for an unknown name before anything is
            // removed; this overload has no ContainsKey check.
            WindowsCommand commandToRemove = _commands[commandName];
            _commands.Remove(commandName);

            return commandToRemove;
        }

        public object Execute(string commandName)
        {
            if (string.IsNullOrEmpty(commandName))
                throw new ArgumentNullException("commandName");

            if (!_commands.ContainsKey(commandName))
                throw new ArgumentOutOfRangeException("commandName",
                                                      "Invoker does not contain a command with the name '" +
                                                      commandName + "'");

            return _commands[commandName].Execute();
        }

        public object Execute(string commandName, WindowsCommandArguments arguments)
        {
            if (string.IsNullOrEmpty(commandName))
                throw new ArgumentNullException("commandName");

            if (!_commands.ContainsKey(commandName))
                throw new ArgumentOutOfRangeException("commandName",
                                                      "Invoker does not contain a command with the name '" +
                                                      commandName + "'");

            return _commands[commandName].Execute(arguments);
        }

        /// <summary>
        /// Returns a delegate bound to the command's ExecuteEvent, ready to attach to a control
        /// event such as Click; when raised it does nothing while CanExecute is false, and
        /// otherwise wraps sender and event args into WindowsCommandArguments.
        /// </summary>
        public EventHandler GetExecuteEvent(string commandName)
        {
            if (string.IsNullOrEmpty(commandName))
                throw new ArgumentNullException("commandName");

            if (!_commands.ContainsKey(commandName))
                throw new ArgumentOutOfRangeException("commandName",
                                                      "Invoker does not contain a command with the name '" +
                                                      commandName + "'");

            return _commands[commandName].ExecuteEvent;
        }

        public WindowsCommand this[string commandName]
        {
            get { return GetCommand(commandName); }
        }

        public WindowsCommand GetCommand(string commandName)
        {
            if (string.IsNullOrEmpty(commandName))
                throw new ArgumentNullException("commandName");

            if (!_commands.ContainsKey(commandName))
                throw new ArgumentOutOfRangeException("commandName", "Invoker does not contain a command with the name '" +
                                                                     commandName + "'");

            return _commands[commandName];
        }

        /// <summary>
        /// For each registered command, sets the Enabled property of every bound control to that
        /// command's CanExecute value, invoking on the owning control's thread where that is
        /// required.
        /// </summary>
        public void RefreshAutoControlStates()
        {
            foreach (var pair in _commands)
            {
                pair.Value.RefreshAutoControlsState();
            }
        }

        #region Fields

        /// <summary>
        /// Uses the default string comparer, which is ordinal and case-sensitive, so "Save" and
        /// "save" are separate keys.
        /// </summary>
        private readonly Dictionary<string, WindowsCommand> _commands = new Dictionary<string, WindowsCommand>();

        #endregion
    }
}
