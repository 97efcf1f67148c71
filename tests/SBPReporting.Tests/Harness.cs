using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Npgsql;
using SBPReporting;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace SBPReporting.Tests
{
    /// <summary>
    /// Seeds and reads the stand-ins' PostgreSQL databases (sbpreporting, voyager, moneygram, hqdb).
    /// </summary>
    internal static class Db
    {
        public static void Execute(string database, string sql, params object[] values)
        {
            using (NpgsqlConnection connection = Open(database))
            using (NpgsqlCommand command = new NpgsqlCommand(sql, connection))
            {
                for (int i = 0; i < values.Length; i++)
                {
                    // Values bind by position as p0, p1, …, so the SQL refers to them as @p0, @p1;
                    // a null value is sent as DBNull.
                    command.Parameters.AddWithValue("p" + i, values[i] ?? DBNull.Value);
                }
                command.ExecuteNonQuery();
            }
        }

        public static DataTable Rows(string database, string sql)
        {
            using (NpgsqlConnection connection = Open(database))
            using (NpgsqlDataAdapter adapter = new NpgsqlDataAdapter(sql, connection))
            {
                DataTable table = new DataTable();
                adapter.Fill(table);
                return table;
            }
        }

        /// <summary>The DailyTransaction rows, each as its columns joined by " | " (NULLs left out).</summary>
        public static string[] Written(string columns, string rest)
        {
            // Both arguments are pasted into the SQL as given, e.g. columns "a, b" with rest
            // "ORDER BY a" gives strings such as "x | 5".
            return Rows("sbpreporting", "SELECT concat_ws(' | ', " + columns + ") FROM dailytransaction " + rest)
                .Rows.Cast<DataRow>().Select(r => (string)r[0]).ToArray();
        }

        public static void Clear(string database, params string[] tables)
        {
            Execute(database, "TRUNCATE " + string.Join(", ", tables));
        }

        private static NpgsqlConnection Open(string database)
        {
            // The using blocks in Execute and Rows dispose each connection this opens.
            NpgsqlConnection connection = new NpgsqlConnection("Host=127.0.0.1;Port=5432;Username=postgres;Database=" + database);
            connection.Open();
            return connection;
        }
    }

    /// <summary>
    /// Drives a real Form1 as a user does: sets the pickers, clicks a button, and waits while a
    /// timer on this thread records and dismisses every message box and hands each dialog to
    /// OnDialog before closing it.
    /// </summary>
    internal sealed class Window : IDisposable
    {
        public readonly List<string> Messages = new List<string>();
        public Action<Form> OnDialog;
        public readonly Form1 Form;
        /// <summary>
        /// A Windows Forms timer ticks on the thread that created it, so Tick runs only while that
        /// thread pumps messages, as in Wait.
        /// </summary>
        private readonly System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 };
        /// <summary>
        /// Holds every form already handled, so a box still open on the next tick is recorded once
        /// and each dialog gets a single OnDialog call.
        /// </summary>
        private readonly HashSet<Form> dialogs = new HashSet<Form>();

        public Window(DateTime from, DateTime to, DateTime period)
        {
            Form = new Form1();
            Form.Show();
            Control<DateTimePicker>("dateTimePicker1").Value = from;
            Control<DateTimePicker>("dateTimePicker2").Value = to;
            Control<DateTimePicker>("dateTimePicker3").Value = period;
            timer.Tick += Tick;
            timer.Start();
        }

        public T Control<T>(string name)
        {
            // Reads the form's private designer field of that name, so the name must match the
            // field exactly.
            return (T)typeof(Form1).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Form);
        }

        /// <summary>Clicks the button and waits for a message that starts with the given text.</summary>
        public void Click(string button, string completion)
        {
            Control<Button>(button).PerformClick();
            // Any earlier message with that prefix also counts, including one from an earlier
            // click in the same Window.
            Wait(() => Messages.Any(m => m.StartsWith(completion)), completion);
        }

        public void Wait(Func<bool> done, string what)
        {
            DateTime end = DateTime.Now.AddSeconds(60);
            while (!done())
            {
                if (DateTime.Now > end)
                {
                    throw new TimeoutException("Waited for " + what + "; messages: " + string.Join(" | ", Messages));
                }
                // DoEvents lets the timer's ticks and the BeginInvoke callbacks run while this
                // thread waits.
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        private void Tick(object sender, EventArgs e)
        {
            foreach (Form open in Application.OpenForms.Cast<Form>().ToList())
            {
                // Message boxes are recognised by the runtime's internal form type name, and their
                // text comes from its private field.
                if (open.GetType().Name == "MessageBoxForm")
                {
                    string text = (string)open.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(open);
                    if (dialogs.Add(open))
                    {
                        Messages.Add(text);
                    }
                    // Setting DialogResult ends the modal box, and the code that showed it
                    // receives OK.
                    open.DialogResult = DialogResult.OK;
                }
                else if (open != Form && dialogs.Add(open))
                {
                    // Run after this tick returns: a message box the dialog opens needs later ticks.
                    Action<Form> onDialog = OnDialog;
                    open.BeginInvoke((Action)(() =>
                    {
                        if (onDialog != null)
                        {
                            onDialog(open);
                        }
                        open.Close();
                    }));
                }
            }
        }

        // The program closes its connections only by exiting; the test host lives on.
        public void Dispose()
        {
            timer.Stop();
            timer.Dispose();
            Form.Dispose();
            foreach (string connection in new[] { "conSBPReporting", "conMG", "conWUN" })
            {
                Control<System.Data.SqlClient.SqlConnection>(connection).Close();
            }
            // Closing alone returns connections to the pool; clearing the pools drops them, so no
            // server sessions outlive the test.
            System.Data.SqlClient.SqlConnection.ClearAllPools();
        }
    }
}
