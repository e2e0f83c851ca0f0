#region

using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;

#endregion

namespace com.Quabenor.Desktop.Utilities.Commands
{
    /// <summary>
    ///   WindowsCommands are a derivation of BaseCommands that understand the additional arguments provided by windows events.
    ///   These commands also support the concept of binding or automatically setting that status of any controls/menu items
    ///   that
    ///   has been binded with the command.  This binding makes use of reflection to find and set the Enabled member of the
    ///   binded controls.
    /// </summary>
    public abstract class WindowsCommand : BaseCommand<WindowsCommandArguments, object>
    {
        #region Constructors

        protected WindowsCommand(string commandName, CommandExecutionType executionType)
            : base(commandName, executionType)
        {
        }

        ///<summary>
        ///  Constructs a new windows command with the given name and the default execution type
        ///</summary>
        ///<param name="commandName"> </param>
        protected WindowsCommand(string commandName) : base(commandName, CommandExecutionType.Default)
        {
        }

        ///<summary>
        ///  Constructs a new windows command with the given name, an array of objects to auto state change, and the given
        ///  execution type.
        ///  An example of an object that might be included in the autoStateChangeControls parameter would be a tool strip item
        ///  that
        ///  must be disabled when this command is not executable.
        ///</summary>
        ///<param name="commandName"> </param>
        ///<param name="autoStateChangeControls"> </param>
        ///<param name="executionType"> </param>
        protected WindowsCommand(string commandName, object[] autoStateChangeControls, CommandExecutionType executionType)
            : base(commandName, executionType)
        {
            // A null array means no bound controls.
            if (autoStateChangeControls != null)
            {
                AddAutoStateChangeControls(autoStateChangeControls);
            }
        }

        ///<summary>
        ///  Constructs a new windows command with the given name, an array of objects to auto state change, and the default
        ///  execution type.
        ///  An example of an object that might be included in the autoStateChangeControls parameter would be a tool strip item
        ///  that
        ///  must be disabled when this command is not executable.
        ///</summary>
        ///<param name="commandName"> </param>
        ///<param name="autoStateChangeControls"> </param>
        protected WindowsCommand(string commandName, object[] autoStateChangeControls)
            : base(commandName, CommandExecutionType.Default)
        {
            if (autoStateChangeControls != null)
            {
                AddAutoStateChangeControls(autoStateChangeControls);
            }
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        ///   Adds a control to the list of controls that will get automatically enabled/disabled when the CanExecute member of
        ///   this class changes.
        /// </summary>
        /// <param name="autoStateChangeControl"> </param>
        public void AddAutoStateChangeControl(object autoStateChangeControl)
        {
            if (autoStateChangeControl == null)
                return;

            // Duplicates are not checked, so a control added twice is visited twice on each
            // refresh.
            AutoStateChangeControls.Add(autoStateChangeControl);

            // Brings the new control in line with the current CanExecute, and also re-checks every
            // control already bound.
            RefreshAutoControlsState();
        }

        /// <summary>
        ///   Adds an array of controls to the list of controls that will get automatically enabled/disabled when the
        ///   CanExecute member of this class changes.
        /// </summary>
        /// <param name="autoStateChangeControls"> </param>
        public void AddAutoStateChangeControls(object[] autoStateChangeControls)
        {
            if (autoStateChangeControls == null)
                return;

            AutoStateChangeControls.AddRange(autoStateChangeControls);

            RefreshAutoControlsState();
        }

        /// <summary>
        ///   Refreshes the state of the auto-state-change controls.  This is done automatically when the value of CanExecute
        ///   is changed.  Additionally, it is done for each auto-state-change control when it is added through the
        ///   AddAutoStateChangeControl or AddAutoStateChangeControls methods.
        /// </summary>
        public void RefreshAutoControlsState()
        {
            if (AutoStateChangeControls == null)
                return;

            foreach (var objControl in AutoStateChangeControls)
            {
                // Every bound object must expose a public bool Enabled property, or the GetValue
                // call below fails on the null PropertyInfo.
                PropertyInfo enabledProperty = objControl.GetType().GetProperty("Enabled");
                Control cControl = null;

                if (objControl is Control)
                {
                    if (((Control) objControl).InvokeRequired)
                    {
                        cControl = (Control) objControl;
                    }
                }

                // ToolStripItem has no InvokeRequired of its own, so its owning strip decides the
                // thread. An item with no owner is always set directly.
                if (objControl is ToolStripItem)
                {
                    if (((ToolStripItem) objControl).Owner != null)
                    {
                        if (((ToolStripItem) objControl).Owner.InvokeRequired)
                        {
                            cControl = ((ToolStripItem) objControl).Owner;
                        }
                    }
                }

                // Enabled is written only when it differs from CanExecute, so unchanged controls
                // are left alone.
                if ((bool) enabledProperty.GetValue(objControl, null) != CanExecute)
                {
                    if (cControl != null)
                    {
                        // A local copy is captured so the delegate sets the control from this
                        // iteration.
                        var objControlToEnable = objControl;
                        // Invoke is synchronous: this thread waits until the UI thread has run the
                        // setter. CanExecute is read when the delegate runs, not when it is
                        // queued.
                        cControl.Invoke(
                            new MethodInvoker(
                                () =>
                                    {
                                        enabledProperty.SetValue(objControlToEnable,
                                                                 CanExecute,
                                                                 null);
                                        return;
                                    }));
                        // Skips the direct set below, because the control has already been updated
                        // on its own thread.
                        continue;
                    }
                    enabledProperty.SetValue(objControl, CanExecute, null);
                }
            }
        }

        /// <summary>
        ///   Overrides the execute method of the base class, because windows commands must be executed using the ExecuteEvent
        ///   method.
        /// </summary>
        /// <returns> </returns>
        public override object Execute()
        {
            // Always throws. Use ExecuteEvent or Execute(WindowsCommandArguments) so that the
            // sender and event args reach the command.
            throw new NotImplementedException("Windows Commands must specify the sender and eventargs");
        }

        /// <summary>
        ///   Executes the windows commmand.  This method should be binded to the windows event that this command is meant to
        ///   execute.
        /// </summary>
        /// <param name="sender"> </param>
        /// <param name="args"> </param>
        public void ExecuteEvent(object sender, EventArgs args)
        {
            // A call while the command is not executable is silently ignored, with no exception
            // and no result.
            if (!CanExecute)
                return;

            var arguments = new WindowsCommandArguments(sender, args);
            Execute(arguments);
        }

        #endregion Methods

        #region Overridden Base Members

        /// <summary>
        ///   Raises the ExecuteChanged and ExecuteChangedThreadSafe events.
        ///   Also performs an update of the state of the binded controls.
        /// </summary>
        /// <param name="newValue"> </param>
        protected override void DoExecuteChangeEvent(bool newValue)
        {
            // The base events are raised first, and the bound controls are updated afterwards.
            base.DoExecuteChangeEvent(newValue);

            if (AutoStateChangeControls == null)
                return;

            RefreshAutoControlsState();
        }

        #endregion Overridden Base Members

        #region Fields

        /// <summary>
        /// This field is not readonly, so a derived class can set it to null. The refresh paths
        /// return early in that case.
        /// </summary>
        protected List<object> AutoStateChangeControls = new List<object>();

        #endregion Fields
    }
}
