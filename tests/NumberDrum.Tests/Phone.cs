/*
 * Phone installs a dispatcher synchronization context on the calling thread and creates App. It
 * then drives the app by navigating the root frame, tapping buttons found by their text and
 * reading named text blocks, pumping the dispatcher after each step. LeaderBoardServer runs a
 * separate process on a free loopback port and points the default web proxy at it. PhoneCollection
 * has xUnit create one server for all classes in the Phone collection and dispose of it at the
 * end; those classes run one at a time, so the shared context and proxy are not contended.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Microsoft.Phone.Controls;
using Xunit;

namespace WelraTor.NumberDrum.Tests
{
    /// <summary>
    /// Starts App on this thread's dispatcher, as the phone does, and works its pages.
    /// </summary>
    public class Phone
    {
        public readonly DispatcherSynchronizationContext Dispatcher = new DispatcherSynchronizationContext();
        public readonly App App;

        public Phone()
        {
            // The context is set before App is built, so work App queues through the current
            // context goes to Dispatcher.
            SynchronizationContext.SetSynchronizationContext(Dispatcher);
            App = new App();
        }

        public PhoneApplicationPage Page
        {
            get { return (PhoneApplicationPage)App.RootFrame.Content; }
        }

        public void Go(string uri)
        {
            App.RootFrame.Navigate(new Uri(uri, UriKind.Relative));
            // Run follows each action so that queued work is processed before the page is read,
            // with ten seconds passed as the bound.
            Run();
        }

        public void Run()
        {
            Dispatcher.Run(TimeSpan.FromSeconds(10));
        }

        public T Find<T>(string name)
        {
            return (T)Page.FindName(name);
        }

        public string Text(string name)
        {
            return Find<TextBlock>(name).Text;
        }

        public void Tap(string content)
        {
            // Single throws if no button, or more than one, has exactly this text as its content.
            Tree(Page).OfType<Button>().Single(button => (string)button.Content == content).Tap();
            Run();
        }

        static IEnumerable<object> Tree(object element)
        {
            // Only panel children and the non-null content of content controls are walked, so
            // buttons held by other kinds of container are not found.
            return new[] { element }.Concat(element is Panel panel ? panel.Children.SelectMany(Tree)
                : element is ContentControl control && control.Content != null ? Tree(control.Content) : new object[0]);
        }

        /// <summary>
        /// Waits for the game's timer to tick once.
        /// </summary>
        public void Tick()
        {
            Thread.Sleep(1100);
            Run();
        }
    }

    /// <summary>
    /// The leaderboard stand-in on 127.0.0.1, which the app reaches through the proxy setting.
    /// </summary>
    public class LeaderBoardServer : IDisposable
    {
        readonly Process process;

        public LeaderBoardServer()
        {
            int port = FreePort();
            var start = new ProcessStartInfo("dotnet", "LeaderBoardServer.dll --urls http://127.0.0.1:" + port) { WorkingDirectory = AppContext.BaseDirectory };
            process = Process.Start(start);
            // The loop tries up to a hundred connects, 100 ms apart, about ten seconds in all. It
            // sets the proxy whether or not one succeeded.
            for (int i = 0; i < 100; i++)
            {
                try
                {
                    new TcpClient("127.0.0.1", port).Dispose();
                    break;
                }
                catch (SocketException)
                {
                    Thread.Sleep(100);
                }
            }
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + port);
        }

        public static int FreePort()
        {
            // Port 0 lets the operating system pick a free port. The listener is then stopped, so
            // the port is only known to be free at that moment.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public void Dispose()
        {
            process.Kill();
        }
    }

    [CollectionDefinition("Phone")]
    public class PhoneCollection : ICollectionFixture<LeaderBoardServer>
    {
    }
}
