/*
 * Checks the template editor application in two ways: its splash screen in-process, and a full
 * start-up as a separate mono process on a private Xvfb display, answered with xdotool key
 * presses. EditorRun owns the display, a temporary home and the editor process. Before the editor
 * starts, it seeds a configuration file so the test can check it was copied into the shared
 * folder. Its Dispose kills both processes and deletes the home.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using Microsoft.VisualBasic.ApplicationServices;
using Welvanix.DisplayLink.FormEditorApplication;
using Xunit;

namespace DisplayLink.Tests
{
    public class FormEditorAppTests
    {
        [Fact]
        public void SplashShowsItsBackgroundForAtLeastOneAndAHalfSeconds()
        {
            var app = new TemplateEditorApplication();
            // Calls the protected OnCreateSplashScreen as start-up would, so the base class's
            // SplashScreen gets set.
            typeof(TemplateEditorApplication).GetMethod("OnCreateSplashScreen", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(app, null);
            Assert.Equal(1500, app.MinimumSplashScreenDisplayTime);
            var splash = Assert.IsType<Form_SplashScreen>(typeof(WindowsFormsApplicationBase).GetProperty("SplashScreen", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(app));
            // The splash's client area must match its background image's size.
            Assert.Equal(splash.ClientSize, splash.BackgroundImage.Size);
            splash.Dispose();
        }

        /// <summary>
        /// Runs the editor as a user starts it, on an X display of its own (the tests' display holds
        /// their forms), and answers its windows with xdotool.
        /// </summary>
        sealed class EditorRun : IDisposable
        {
            readonly Process xvfb;
            readonly string display, home = Path.Combine(Path.GetTempPath(), "EditorTest" + Guid.NewGuid().ToString("N"));
            public readonly Process Editor;

            public EditorRun()
            {
                // With "-displayfd 1", Xvfb picks a free display and writes its number to standard
                // output, which is read to form the DISPLAY value.
                xvfb = Process.Start(new ProcessStartInfo("Xvfb", "-displayfd 1 -screen 0 1024x768x24") { UseShellExecute = false, RedirectStandardOutput = true });
                display = ":" + xvfb.StandardOutput.ReadLine();
                // The assembly's CodeBase URI is turned into a local path and quoted so that
                // spaces survive.
                var info = new ProcessStartInfo("mono", "\"" + new Uri(typeof(TemplateEditorApplication).Assembly.CodeBase).LocalPath + "\"") { UseShellExecute = false };
                info.EnvironmentVariables["DISPLAY"] = display;
                // Pointing XDG_CONFIG_HOME into the temporary home puts the editor's data under
                // DataFolder and keeps the user's own configuration out of the run.
                info.EnvironmentVariables["XDG_CONFIG_HOME"] = Path.Combine(home, ".config");
                // The editor's own configuration, from an earlier version's folder: the core seeds its shared file from it.
                Directory.CreateDirectory(Path.Combine(DataFolder, "DisplayLink"));
                File.WriteAllText(Path.Combine(DataFolder, "DisplayLink", "TemplateEditor.xml"), "<profile><section name=\"Editor\"><entry name=\"Seeded\">yes</entry></section></profile>");
                Editor = Process.Start(info);
            }

            public string DataFolder => Path.Combine(home, ".config", "Welvanix");

            int Xdotool(string arguments)
            {
                var info = new ProcessStartInfo("xdotool", arguments) { UseShellExecute = false, RedirectStandardOutput = true };
                info.EnvironmentVariables["DISPLAY"] = display;
                var xdotool = Process.Start(info);
                // Output is drained before waiting, so a full pipe cannot stall xdotool, and each
                // call is capped at 30 seconds.
                xdotool.StandardOutput.ReadToEnd();
                Assert.True(xdotool.WaitForExit(30000), "xdotool " + arguments);
                return xdotool.ExitCode;
            }

            /// <summary>Waits for the window, then presses the key on it until it is gone.</summary>
            public void Answer(string window, string key)
            {
                // The anchored pattern matches only the exact title. Substring(7) strips "search "
                // so that "search --sync" waits until the window appears.
                string search = $"search --name \"^{window}$\"";
                Assert.Equal(0, Xdotool("search --sync " + search.Substring(7)));
                // Up to ten tries, each focusing the window and pressing the key. xdotool search
                // exits non-zero once no window matches, which ends the loop and satisfies the
                // final check.
                for (int i = 0; i < 10 && Xdotool(search) == 0; i++)
                    Xdotool(search + $" windowfocus --sync sleep 0.5 key {key} sleep 1");
                Assert.NotEqual(0, Xdotool(search));
            }

            public void Dispose()
            {
                if (!Editor.HasExited) Editor.Kill();
                xvfb.Kill();
                if (Directory.Exists(home)) Directory.Delete(home, true);
            }
        }

        [Theory]
        [InlineData("n", null)]
        [InlineData("Escape", null)]
        [InlineData("y", "License Activation")]
        public void EditorStartsTheCoreWithItsConfigurationThenAsksToActivateAndExitsWhenStillUnlicensed(string answer, string activationWindow)
        {
            using (var run = new EditorRun())
            {
                // "n" and Escape on the activation prompt, and "y" followed by Escape on the
                // License Activation window, must each end with exit code 0.
                run.Answer("Activation", answer);
                if (activationWindow != null) run.Answer(activationWindow, "Escape");
                Assert.True(run.Editor.WaitForExit(30000));
                Assert.Equal(0, run.Editor.ExitCode);
                // Start-up creates the shared editor folder and copies the seeded entry into the
                // shared configuration file.
                Assert.True(Directory.Exists(Path.Combine(run.DataFolder, "Shared", "TemplateEditor")));
                Assert.Contains("Seeded", File.ReadAllText(Path.Combine(run.DataFolder, "Shared", "TemplateEditor.xml")));
            }
        }
    }
}
