/*
 * Lets the user load a text file of server names and then run one of several PowerShell scripts,
 * embedded as resources, against that list. Button_Click_1 fills the shared serverlist field, and
 * every run handler refuses to start until it is set. Each run handler decodes its script to text
 * on a new background thread and hands it to one of two helpers that bind the list as
 * ComputerList. The KB handler also binds a day count as ServiceName. The helpers block until the
 * script ends, and each handler then routes a message box naming the output file back through the
 * window's Dispatcher.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Management.Automation;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Threading;

namespace AlteLix
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Holds one entry per line of the chosen file, blank lines included. It stays null until a
        /// file is picked, which is what the run handlers test, and each new pick replaces it.
        /// </summary>
        string[] serverlist = null; 

        /// <summary>
        /// Runs the script in a fresh PowerShell instance with two named parameters, so the script
        /// must declare ComputerList and ServiceName in its param block for them to bind.
        /// </summary>
        public void CallPSViaObject(string ScriptString, Object ServerList, Object SecondPara)
        {
            // Disposing the instance at the end of the using block releases its runspace,
            // including when Invoke throws.
            using (PowerShell Shell = PowerShell.Create())
            {
                Shell.AddScript(ScriptString);
                Shell.AddParameter("ComputerList", ServerList);
                Shell.AddParameter("ServiceName", SecondPara);
                
                // Invoke is synchronous and blocks the calling thread until the script finishes,
                // which is why every caller runs it on a worker thread.
                Collection<PSObject> results = Shell.Invoke();
                foreach (var item in results)
                {
                    if (item != null)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Same flow as CallPSViaObject but binds only ComputerList, for scripts that take the
        /// server list alone.
        /// </summary>
        public void CallPSViaObjectWithTwoPara(string ScriptString ,Object ServerList )
         {
             using (PowerShell Shell = PowerShell.Create())
            {
                Shell.AddScript(ScriptString);
                Shell.AddParameter("ComputerList", ServerList);
                Collection<PSObject> results = Shell.Invoke();
                foreach (var item in results)
                {
                    if (item != null)
                    {
                    }
                }
            }
        }


        public MainWindow()
        {
            InitializeComponent();
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {

            OpenFileDialog dlg = new OpenFileDialog();
            dlg.DefaultExt = ".txt";
            dlg.Filter = "Text files (*.txt)|*.txt|All files (*.*)|*.*";

            // ShowDialog returns true only when the user confirms a file; cancelling leaves
            // serverlist as it was.
            Nullable<bool> result = dlg.ShowDialog();

            if (result == true)
            {
                // Open document
                string FileName = dlg.FileName;
                // Each line becomes one server name; a file holding the lines srv1 and srv2 yields
                // a two-element array.
                serverlist = File.ReadAllLines(FileName);
            }
        }

        private void Button_Click_2(object sender, RoutedEventArgs e)
        {
            // Guards against running with no list, since the worker loop would enumerate a null
            // array.
            if (serverlist == null)
            {
                MessageBox.Show("Please select a server list file first");
                return;
            }

            // Running on a separate thread keeps the window responsive while the blocking Invoke
            // waits on remote servers.
            Thread thr1 = new Thread(() =>
            {
                // Copies the lines into a List that is passed as ComputerList.
                List<string> Servers = new List<string>();
                foreach (string line in serverlist)
                {
                    Servers.Add(line);
                }
                // The script is stored as bytes, and StreamReader turns them into text, using a
                // byte order mark if one is present and UTF-8 otherwise.
                byte[] data = AlteLix.Properties.Resources.AutoSNotS;
                var stream = new MemoryStream(data);
                string script;
                using (var reader = new StreamReader(stream))
                {
                    script = reader.ReadToEnd();
                }
                CallPSViaObjectWithTwoPara(script, Servers);
                // Dispatcher.Invoke shows the message on the window's UI thread and waits for it
                // to be dismissed before the worker ends.
                Dispatcher.Invoke(() => MessageBox.Show("Please find Output at c:\\temp\\RunningService.htm"));

            });

            // The apartment state must be set before Start, which throws otherwise. IsBackground
            // lets the process exit without waiting for a running script.
            thr1.SetApartmentState(ApartmentState.STA);
            thr1.IsBackground = true;
            thr1.Start();

        }

        private void Button_Click_3(object sender, RoutedEventArgs e)
        {
            if (serverlist == null)
            {
                MessageBox.Show("Please select a server list file first");
                return;
            }

            // The VisualBasic InputBox returns an empty string on Cancel, so cancelling fails the
            // parse below and shows the numeric prompt.
            var days = Microsoft.VisualBasic.Interaction.InputBox("Please Enter days to get installed KBs", "Please Enter days to get installed KBs", "", -1, -1);
            // The parse only validates; the typed text itself, not the parsed number, is passed
            // on, so "30" reaches the script as the string "30".
            if (!int.TryParse(days, out _))
            {
                MessageBox.Show("Please enter days in numeric");

            }
            else
            {
                Thread thr1 = new Thread(() =>
                {
                    List<string> Servers = new List<string>();
                    foreach (string line in serverlist)
                    {
                        Servers.Add(line);
                    }

                    byte[] data = AlteLix.Properties.Resources.InstalledKB;
                    var stream = new MemoryStream(data);
                    string script;
                    using (var reader = new StreamReader(stream))
                    {
                        script = reader.ReadToEnd();
                    }
                    // The day count is bound to the parameter named ServiceName.
                    CallPSViaObject(script, Servers, days);
                    Dispatcher.Invoke(() => MessageBox.Show("Please find Output at C:\\temp\\installedKB.csv"));
                });

                thr1.SetApartmentState(ApartmentState.STA);
                thr1.IsBackground = true;
                thr1.Start();
            }

        }

        private void Button_Click_4(object sender, RoutedEventArgs e) //uptime.ps1
        {
            if (serverlist == null)
            {
                MessageBox.Show("Please select a server list file first");
                return;
            }

            Thread thr1 = new Thread(() =>
            {
                List<string> Servers = new List<string>();
                foreach (string line in serverlist)
                {
                    Servers.Add(line);
                }
                byte[] data = AlteLix.Properties.Resources.uptime;
                var stream = new MemoryStream(data);
                string script;
                using (var reader = new StreamReader(stream))
                {
                    script = reader.ReadToEnd();
                }
                // Here the field array itself is passed as ComputerList rather than the copied
                // list.
                CallPSViaObjectWithTwoPara(script, serverlist);
                Dispatcher.Invoke(() => MessageBox.Show("Please find Output at c:\\temp\\ServerUptime.txt"));
            });

            thr1.SetApartmentState(ApartmentState.STA);
            thr1.IsBackground = true;
            thr1.Start();

        }

        private void Button_Click_5(object sender, RoutedEventArgs e)//serverinfo.ps1
        {
            if (serverlist == null)
            {
                MessageBox.Show("Please select a server list file first");
                return;
            }

            Thread thr1 = new Thread(() =>
            {
                List<string> Servers = new List<string>();
                foreach (string line in serverlist)
                {
                    Servers.Add(line);
                }
                byte[] data = AlteLix.Properties.Resources.serverinfo;
                var stream = new MemoryStream(data);
                string script;
                using (var reader = new StreamReader(stream))
                {
                    script = reader.ReadToEnd();
                }
                // Passes serverlist directly as ComputerList, as in the uptime handler.
                CallPSViaObjectWithTwoPara(script, serverlist);
                Dispatcher.Invoke(() => MessageBox.Show("Please find Output at C:\\temp\\serverinfo.csv"));
            });

            thr1.SetApartmentState(ApartmentState.STA);
            thr1.IsBackground = true;
            thr1.Start();

        }

        private void Button_Click_6(object sender, RoutedEventArgs e)//cpumem.ps1
        {
            if (serverlist == null)
            {
                MessageBox.Show("Please select a server list file first");
                return;
            }

            Thread thr1 = new Thread(() =>
            {
                List<string> Servers = new List<string>();
                foreach (string line in serverlist)
                {
                    Servers.Add(line);
                }
                byte[] data = AlteLix.Properties.Resources.cpumem;
                var stream = new MemoryStream(data);
                string script;
                using (var reader = new StreamReader(stream))
                {
                    script = reader.ReadToEnd();
                }
                // Passes serverlist directly as ComputerList; the message names the file expected
                // once the script returns.
                CallPSViaObjectWithTwoPara(script, serverlist);
                Dispatcher.Invoke(() => MessageBox.Show("Please find Output at C:\\temp\\cpumem.txt"));
            });

            thr1.SetApartmentState(ApartmentState.STA);
            thr1.IsBackground = true;
            thr1.Start();

        }
    }
}
