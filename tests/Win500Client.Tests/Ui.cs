using System;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Win500Client;

// Drives the program's forms as a user would: its menu items and buttons, and the modal
// dialogs that they open.
static class Ui
{
    const BindingFlags Any = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance;

    public static T Get<T> (object o, string field)
    {
        return (T) o.GetType ().GetField (field, Any).GetValue (o);
    }

    public static void Set (object o, string field, object value)
    {
        o.GetType ().GetField (field, Any).SetValue (o, value);
    }

    public static void Click (object o, string menuItemOrButton)
    {
        object c = Get<object> (o, menuItemOrButton);
        if (c is MenuItem)
            ((MenuItem) c).PerformClick ();
        else
            ((Button) c).PerformClick ();
    }

    // A MainForm made as Program makes it, shown.
    public static MainForm Start ()
    {
        MainForm form = new MainForm ();
        form.Show ();
        Application.DoEvents ();
        return form;
    }

    // Runs open, which shows modal forms; each step in turn gets the topmost form, one a tick.
    public static void Modal (Action open, params Action<Form>[] steps)
    {
        int next = 0;
        Exception error = null;
        System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 };
        timer.Tick += delegate
        {
            if (next == steps.Length)
                return;
            Form top = Application.OpenForms[Application.OpenForms.Count - 1];
            try
            {
                steps[next++] (top);
            }
            catch (Exception e)
            {
                error = error ?? e;
                next = steps.Length;
                top.Close ();
            }
        };
        timer.Start ();
        try
        {
            open ();
        }
        finally
        {
            timer.Dispose ();
        }
        if (error != null)
            throw new Exception ("in a modal form", error);
        if (next != steps.Length)
            throw new Exception ("modal steps left: " + (steps.Length - next));
    }

    // The text of a message box, which it closes.
    public static string CloseMessageBox (Form box)
    {
        string text = Get<string> (box, "msgbox_text");
        box.Close ();
        return text;
    }

    public static bool WaitFor (Func<bool> done, int ms = 5000)
    {
        DateTime end = DateTime.Now.AddMilliseconds (ms);
        while (!done ())
        {
            if (DateTime.Now > end)
                return false;
            Application.DoEvents ();
            Thread.Sleep (10);
        }
        return true;
    }
}
