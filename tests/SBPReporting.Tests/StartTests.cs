/*
 * Opens the main window with today as all three dates. It checks that every listed job button sits
 * on the main form, visible, enabled and labelled, and that pictureBox1 starts hidden.
 */
using System;
using System.Windows.Forms;
using Xunit;

namespace SBPReporting.Tests
{
    public class StartTests
    {
        [Fact]
        public void MainWindowOpensOnTheStandInsWithEveryJobsButton()
        {
            using (Window window = new Window(DateTime.Today, DateTime.Today, DateTime.Today))
            {
                // The button name is passed into each assertion, so a failure points at the button
                // concerned.
                foreach (string name in new[] { "button1", "button2", "button3", "button4", "button5", "button6", "button7", "button8", "button9", "button10", "button11", "button12", "button13", "button14", "button15", "button16", "button17", "btnUpdateCurrency" })
                {
                    Button button = window.Control<Button>(name);
                    Assert.Same(window.Form, button.TopLevelControl);
                    Assert.True(button.Visible && button.Enabled, name);
                    Assert.False(string.IsNullOrWhiteSpace(button.Text), name);
                }
                Assert.False(window.Control<PictureBox>("pictureBox1").Visible);
            }
        }
    }
}
