/*
 * Shows any exception that escapes the WPF dispatcher in a warning box, titled with the name of
 * the assembly that holds MainWindow, and then marks it handled.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using Microsoft.Win32;

namespace PridaRia
{
    public partial class App : Application
    {
        private void Application_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            // Process unhandled exception
            MessageBox.Show("An unhandled exception just occurred: " + e.Exception.Message, typeof(MainWindow).Assembly.GetName().Name, MessageBoxButton.OK, MessageBoxImage.Exclamation);
            // Marking the exception handled stops the dispatcher from ending the application after
            // the box closes.
            e.Handled = true;
        }
    }
}
