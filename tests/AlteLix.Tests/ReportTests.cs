/*
 * Runs each report script embedded in the built application against stub CIM data and checks the
 * report file it writes. Run reads the script text from the application's resources, sets up a
 * fresh temporary directory and stub servers in one PowerShell instance, then invokes the script
 * in that same instance with a fixed three-name computer list and an optional ServiceName value.
 * Each test passes its stub instances as PowerShell text and asserts on the report text Run
 * returns.
 */
using System;
using System.IO;
using System.Management.Automation;
using System.Reflection;
using System.Text.RegularExpressions;
using Xunit;

namespace AlteLix.Tests
{
    // Each test takes its script from the built AlteLix.exe as its button does, runs it as
    // CallPSViaObject(WithTwoPara) does against servers in stubs/CimServers.psm1, and reads the report.
    // "ghost" is not among those servers: it must be named as not reachable, and the others still reported.
    public class ReportTests
    {
        /// <summary>
        /// Loaded once for the class, so the executable must sit beside the test assembly in the
        /// output directory.
        /// </summary>
        static readonly Assembly App = Assembly.LoadFrom(Path.Combine(AppContext.BaseDirectory, "AlteLix.exe"));

        /// <summary>
        /// resource names a static non-public property holding the script bytes, report is the file
        /// read back from the temp folder, servers is PowerShell that defines the stubs, and days,
        /// when given, goes in as ServiceName.
        /// </summary>
        static string Run(string resource, string report, string servers, string days = null)
        {
            byte[] data = (byte[])App.GetType("AlteLix.Properties.Resources")
                .GetProperty(resource, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            string script;
            using (var reader = new StreamReader(new MemoryStream(data)))
            {
                script = reader.ReadToEnd();
            }
            // A new directory per call keeps one run from reading another run's report.
            string drive = Directory.CreateTempSubdirectory().FullName;
            using (PowerShell Shell = PowerShell.Create())
            {
                // The module path and drive go in as $args, so no quoting is needed; the servers
                // text runs after Set-StubDrive in the same invocation.
                Shell.AddScript("Import-Module $args[0]; Set-StubDrive $args[1]; " + servers)
                    .AddArgument(Path.Combine(AppContext.BaseDirectory, "CimServers.psm1")).AddArgument(drive).Invoke();
                // Clearing only the command list keeps the session, so the imported module and
                // stub data stay for the script; without it the script would join the setup
                // pipeline.
                Shell.Commands.Clear();
                Shell.AddScript(script);
                // ghost comes first, so the script must carry on past a server that fails.
                Shell.AddParameter("ComputerList", new[] { "ghost", "web1", "db1" });
                if (days != null)
                {
                    Shell.AddParameter("ServiceName", days);
                }
                Shell.Invoke();
                // Any error record fails the test, so the unreachable server has to be reported in
                // the file rather than as an error.
                Assert.Empty(Shell.Streams.Error);
            }
            string text = File.ReadAllText(Path.Combine(drive, "temp", report));
            // ghost must be followed by a non-word character and then the phrase later on the same
            // line, because the dot does not match a newline.
            Assert.Matches("ghost\\W.*not reachable", text);
            // Exactly one match means neither web1 nor db1 may be marked unreachable.
            Assert.Single(Regex.Matches(text, "not reachable"));
            return text;
        }

        [Fact]
        public void AutoSNotS_lists_stopped_automatic_services()
        {
            string html = Run("AutoSNotS", "RunningService.htm", @"
                Add-StubInstance web1 Win32_Service @{Name='Spooler'; DisplayName='Print Spooler'; StartMode='Auto'; State='Stopped'},
                    @{Name='W32Time'; DisplayName='Windows Time'; StartMode='Auto'; State='Running'},
                    @{Name='Fax'; DisplayName='Fax'; StartMode='Manual'; State='Stopped'}
                Add-StubInstance db1 Win32_Service @{Name='MSSQLSERVER'; DisplayName='SQL Server'; StartMode='Auto'; State='Stopped'}");
            Assert.Contains("<td>web1</td><td>Spooler</td><td>Print Spooler</td><td>Stopped</td>", html);
            Assert.Contains("<td>db1</td><td>MSSQLSERVER</td><td>SQL Server</td><td>Stopped</td>", html);
            Assert.DoesNotContain("W32Time", html);
            Assert.DoesNotContain("Fax", html);
        }

        [Fact]
        public void InstalledKB_lists_KBs_within_the_days()
        {
            // "30" is passed as ServiceName; the entry three days old falls inside it, while the
            // 2020 entry and the undated one must be left out.
            string csv = Run("InstalledKB", "installedKB.csv", @"
                $recent = (Get-Date).AddDays(-3).ToString('M/d/yyyy', [cultureinfo]::InvariantCulture)
                Add-StubInstance web1 Win32_QuickFixEngineering @{HotFixID='KB5001'; Description='Security Update'; InstalledOn=$recent},
                    @{HotFixID='KB4001'; Description='Update'; InstalledOn='1/15/2020'},
                    @{HotFixID='KB3001'; Description='Update'; InstalledOn=$null}
                Add-StubInstance db1 Win32_QuickFixEngineering @{HotFixID='KB5002'; Description='Update'; InstalledOn=$recent}", "30");
            // Formatted the same way as $recent in the stub so the dates match, provided the day
            // does not change between the two.
            string recent = DateTime.Now.AddDays(-3).ToString("M/d/yyyy", System.Globalization.CultureInfo.InvariantCulture);
            Assert.Contains($"\"web1\",\"KB5001\",\"Security Update\",\"{recent}\"", csv);
            Assert.Contains($"\"db1\",\"KB5002\",\"Update\",\"{recent}\"", csv);
            Assert.DoesNotContain("KB4001", csv);
            Assert.DoesNotContain("KB3001", csv);
        }

        [Fact]
        public void Uptime_gives_days_and_hours_since_boot()
        {
            string text = Run("uptime", "ServerUptime.txt", @"
                Add-StubInstance web1 Win32_OperatingSystem @{LastBootUpTime=(Get-Date).AddDays(-3).AddHours(-5).AddMinutes(-1)}
                Add-StubInstance db1 Win32_OperatingSystem @{LastBootUpTime=(Get-Date).AddHours(-2).AddMinutes(-1)}");
            // Boot was 3 days 5 hours 1 minute ago; the extra minute keeps the elapsed time past
            // the whole hour.
            Assert.Matches(@"web1 .*Uptime: 3 days 5 hours", text);
            Assert.Matches(@"db1 .*Uptime: 0 days 2 hours", text);
        }

        [Fact]
        public void Serverinfo_writes_a_row_per_server()
        {
            string csv = Run("serverinfo", "serverinfo.csv", @"
                Add-StubInstance web1 Win32_OperatingSystem @{Caption='Microsoft Windows Server 2019 Standard'; Version='10.0.17763'}
                Add-StubInstance web1 Win32_ComputerSystem @{Manufacturer='Dell Inc.'; Model='PowerEdge R640'; TotalPhysicalMemory=17179869184}
                Add-StubInstance db1 Win32_OperatingSystem @{Caption='Microsoft Windows Server 2022 Datacenter'; Version='10.0.20348'}
                Add-StubInstance db1 Win32_ComputerSystem @{Manufacturer='HPE'; Model='ProLiant DL380'; TotalPhysicalMemory=68719476736}");
            // 17179869184 bytes divided by 1024 cubed gives 16, and 68719476736 gives 64.
            Assert.Contains("\"web1\",\"Microsoft Windows Server 2019 Standard\",\"10.0.17763\",\"Dell Inc.\",\"PowerEdge R640\",\"16\"", csv);
            Assert.Contains("\"db1\",\"Microsoft Windows Server 2022 Datacenter\",\"10.0.20348\",\"HPE\",\"ProLiant DL380\",\"64\"", csv);
        }

        [Fact]
        public void Cpumem_gives_average_cpu_load_and_memory_used()
        {
            string text = Run("cpumem", "cpumem.txt", @"
                Add-StubInstance web1 Win32_Processor @{LoadPercentage=20}, @{LoadPercentage=60}
                Add-StubInstance web1 Win32_OperatingSystem @{TotalVisibleMemorySize=16000000; FreePhysicalMemory=4000000}
                Add-StubInstance db1 Win32_Processor @{LoadPercentage=5}
                Add-StubInstance db1 Win32_OperatingSystem @{TotalVisibleMemorySize=8000000; FreePhysicalMemory=6000000}");
            // CPU is the mean of 20 and 60, which is 40; memory used is (16000000 - 4000000) /
            // 16000000 = 75 %, and db1's (8000000 - 6000000) / 8000000 = 25 %.
            Assert.Contains("web1  CPU: 40 %  Memory used: 75 %", text);
            Assert.Contains("db1  CPU: 5 %  Memory used: 25 %", text);
        }
    }
}
