using System.Windows.Forms;
using com.Quabenor.Desktop.Utilities.Commands;
using Xunit;

namespace Desktop.Tests
{
    public class CommandTests
    {
        private class CountingCommand : WindowsCommand
        {
            public int Runs;
            public bool Allowed = true;

            public CountingCommand(object[] controls) : base("Counting", controls)
            {
            }

            public override bool CalculateCanExecute()
            {
                return Allowed;
            }

            protected override object DoExecute(WindowsCommandArguments param)
            {
                Runs++;
                return Runs;
            }
        }

        [Fact]
        public void InvokerRunsRegisteredCommandAndCanExecuteDrivesBoundMenuItem()
        {
            var item = new ToolStripMenuItem("Counting") { Enabled = false };
            var command = new CountingCommand(new object[] { item });
            var invoker = new CommandInvoker();
            invoker.AddCommand(command);

            Assert.True(item.Enabled);
            invoker.GetExecuteEvent("Counting")(item, System.EventArgs.Empty);
            Assert.Equal(1, command.Runs);

            command.Allowed = false;
            command.CanExecute = command.CalculateCanExecute();
            Assert.False(item.Enabled);
            invoker.GetExecuteEvent("Counting")(item, System.EventArgs.Empty);
            Assert.Equal(1, command.Runs);
        }
    }
}
