/*
 * Starts the message loop on MainForm; the application exits when that form closes.
 */
using System;
using System.Windows.Forms;

namespace Win500Client
{
  internal static class Program
  {
    [MTAThread]
    static void Main()
    {
      Application.Run(new MainForm());
    }
  }
}
