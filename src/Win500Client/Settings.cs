/*
 * Loads six settings from AppConfig.xml beside the executable into a static collection on first
 * use and exposes them as typed properties. Setters change only memory; Update rewrites the file.
 * Colours are stored as six-digit hex RGB.
 */
using System;
using System.Collections.Specialized;
using System.Reflection;
using System.IO;
using System.Xml;
using System.Drawing;
using System.Text;
using System.Globalization;

namespace Win500Client
{
  public class Settings
  {
    static NameValueCollection m_settings;
    static string m_settingsPath;

    static Settings()
    {
      m_settingsPath = Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().GetName().CodeBase).LocalPath);
      m_settingsPath += "\\AppConfig.xml";
      if (!File.Exists(m_settingsPath))
      {
        // Thrown from the static constructor, so first use of any member fails with
        // TypeInitializationException.
        throw new FileNotFoundException(m_settingsPath + " could not be found.");
      }

      XmlDocument doc = new XmlDocument();
      // Stops the loader from fetching external DTDs or entities.
      doc.XmlResolver = null;
      doc.Load(m_settingsPath);
      XmlElement root = doc.DocumentElement;
      // Values are read by position, not by key: the root's first child, then its first six
      // children in order, which must be ServerAddr, ServerPort, BackgroundColor, ButtonBackColor,
      // ButtonForeColor, Volume.
      XmlNodeList list = root.ChildNodes.Item(0).ChildNodes;

      m_settings = new NameValueCollection();
      m_settings.Add("ServerAddr", list.Item(0).Attributes["value"].Value);
      m_settings.Add("ServerPort", list.Item(1).Attributes["value"].Value);
      m_settings.Add("BackgroundColor", list.Item(2).Attributes["value"].Value);
      m_settings.Add("ButtonBackColor", list.Item(3).Attributes["value"].Value);
      m_settings.Add("ButtonForeColor", list.Item(4).Attributes["value"].Value);
      m_settings.Add("Volume", list.Item(5).Attributes["value"].Value);
    }

    public static int  Volume
  {
    // Throws if the stored value is not an integer.
    get { return int.Parse(m_settings.Get("Volume")); }
    set { m_settings.Set("Volume", String.Format("{0}", value)); }
  }

    public static string ServerAddr
    {
      get { return m_settings.Get("ServerAddr"); }
      set { m_settings.Set("ServerAddr", value); }
       
    }

    public static string ServerPort
    {
      get { return m_settings.Get("ServerPort"); }
      set { m_settings.Set("ServerPort", value); }
    }

    public static Color MakeColor(string colStr)
    {
      try
      {
        int color = (int)uint.Parse(colStr, NumberStyles.HexNumber);
        // Only the low 24 bits are used, so alpha is dropped; "102030" gives R=16, G=32, B=48.
        return Color.FromArgb(color >> 16 & 0xff, color >> 8 & 0xff, color & 0xff);
      }
      catch
      {
        // Null, empty or non-hex strings fall back to white.
        return Color.White;
      }
    }

    public static Color BackgroundColor
    {
      get { return MakeColor(m_settings.Get("BackgroundColor")); }
      // Packs RGB into 24 bits padded to six hex digits, e.g. R=16, G=32, B=48 gives "102030",
      // which MakeColor reads back.
      set { m_settings.Set("BackgroundColor", String.Format("{0:X6}", value.R << 16 | value.G << 8 | value.B)); }
    }

    public static Color ButtonForeColor
    {
      get { return MakeColor(m_settings.Get("ButtonForeColor")); }
      set { m_settings.Set("ButtonForeColor", String.Format("{0:X6}", value.R << 16 | value.G << 8 | value.B)); }
    }

    public static Color ButtonBackColor
    {
      get { return MakeColor(m_settings.Get("ButtonBackColor")); }
      set { m_settings.Set("ButtonBackColor", String.Format("{0:X6}", value.R << 16 | value.G << 8 | value.B)); }
    }

    /// <summary>
    /// Rewrites the whole file in the configuration/appSettings/add layout the static constructor
    /// reads, in insertion order.
    /// </summary>
    public static void Update()
    {
      XmlTextWriter writer = new XmlTextWriter(m_settingsPath, Encoding.UTF8);
      writer.WriteStartDocument();
      writer.WriteStartElement("configuration");
      writer.WriteStartElement("appSettings");
      for (int i = 0; i < m_settings.Count; i++)
      {
        writer.WriteStartElement("add");
        writer.WriteStartAttribute("key", String.Empty);
        writer.WriteRaw(m_settings.GetKey(i));
        writer.WriteEndAttribute();
        writer.WriteStartAttribute("value", String.Empty);
        writer.WriteString(m_settings.Get(i));
        writer.WriteEndAttribute();
        writer.WriteEndElement();
      }
      writer.WriteEndElement();
      writer.WriteEndElement();
      writer.Close();
    }
  }

}
