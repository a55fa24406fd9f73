/*
 * Stores configuration in an XML file on the shared data path and reads and writes it through an
 * AMS.Profile Xml object. Before opening that file, the constructor makes sure it exists and
 * parses. It restores the "_backup" copy, or seeds the file from the data file under
 * StoredDataPath. A shared file that does not parse is replaced from the backup. Backup copies a
 * shared file that parses to its "_backup" name. Every read, write and removal runs under one lock
 * inside a settings buffer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using AMS.Profile;
using Welvanix.DisplayLink.Interfaces.DataInput;
using System.IO;
using Welvanix.DisplayLink.Interfaces.DataRouter;

namespace Welvanix.DisplayLink.CentralCore;

public class XmlConfigSettings : IConfigSettings
{
    private readonly Xml settings;
    private readonly object lockObject = new();

    public XmlConfigSettings(string xmlFileName)
    {
        // Despite its name, backupPath is the shared file that settings opens at the end. dataPath
        // is only read to seed that file.
        string dataPath = Path.Combine(StaticData.StoredDataPath, xmlFileName);
        string backupPath = Path.Combine(StaticData.SharedStoredDataPath, xmlFileName);

        if (!File.Exists(backupPath))
        {
            // With no shared file, restore from "_backup" first. Otherwise seed from the old data
            // file if it parses. If parsing fails, the old file is deleted.
            if (!RestoreBackup(xmlFileName))
            {
                bool parsed = false;
                try
                {
                    if (File.Exists(dataPath))
                    {
                        var doc = new XmlDocument();
                        doc.Load(dataPath);
                        // parsed is set only after Load succeeds. A failure in File.Copy, for
                        // example when the target already exists, therefore leaves the data file
                        // in place.
                        parsed = true;
                        File.Copy(dataPath, backupPath);
                    }
                }
                catch
                {
                    if (!parsed)
                    try
                    {
                        File.Delete(dataPath);
                    }
                    catch (DirectoryNotFoundException)
                    {
                    }
                    catch (FileNotFoundException)
                    {
                    }
                }
            }
        }
        else
        {
            // A shared file that fails to parse is deleted and replaced by the "_backup" copy if
            // that copy parses. Otherwise no file is left at that path.
            try
            {
                var testDoc = new XmlDocument();
                testDoc.Load(backupPath);
            }
            catch
            {
                File.Delete(backupPath);
                RestoreBackup(xmlFileName);
            }
        }

        settings = new Xml(backupPath);
    }

    /// <summary>
    /// Returns true only when "&lt;name&gt;_backup&lt;ext&gt;" exists, parses and is copied to the
    /// shared name. A backup that fails either step is deleted, and the method returns false.
    /// </summary>
    private bool RestoreBackup(string xmlFileName)
    {
        var backupPath = Path.Combine(StaticData.SharedStoredDataPath,
            AppendToFileName(xmlFileName, "_backup"));
        string destFileName = Path.Combine(StaticData.SharedStoredDataPath, xmlFileName);

        if (File.Exists(backupPath))
        {
            try
            {
                var doc = new XmlDocument();
                doc.Load(backupPath);
                File.Copy(backupPath, destFileName);
            }
            catch
            {
                File.Delete(backupPath);
                return false;
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// All errors are swallowed. If the shared file is missing or does not parse, Load throws
    /// before the copy, so the existing backup is not overwritten.
    /// </summary>
    public void Backup(string xmlFileName)
    {
        try
        {
            var xml = new XmlDocument();
            var fileName = Path.Combine(StaticData.SharedStoredDataPath, xmlFileName);
            var backupFileName = Path.Combine(StaticData.SharedStoredDataPath,
                AppendToFileName(xmlFileName, "_backup"));
            xml.Load(fileName);
            File.Copy(fileName, backupFileName, true);
        }
        catch
        {
        }
    }

    /// <summary>
    /// For example, ("settings.xml", "_backup") gives "settings_backup.xml". Any directory part of
    /// fileName is dropped.
    /// </summary>
    public static string AppendToFileName(string fileName, string str)
    {
        var extension = Path.GetExtension(fileName);
        return Path.GetFileNameWithoutExtension(fileName) + str + extension;
    }


    #region IConfigSettings Members

    //Public Functions
    public void SetValue(string section, string entry, object value)
    {
        Wrapper(() => settings.SetValue(section, entry, value));
    }

    public List<string> GetEntryNames(string section)
    {
        return Wrapper(() => settings.GetEntryNames(section).ToList(), new List<string>());
    }

    public void RemoveSection(string section)
    {
        Wrapper(() => settings.RemoveSection(section));
    }

    public bool GetValue(string section, string entry, bool defaultValue) => GetValueWrapper(settings.GetValue, section, entry, defaultValue);

    public double GetValue(string section, string entry, double defaultValue) => GetValueWrapper(settings.GetValue, section, entry, defaultValue);

    public int GetValue(string section, string entry, int defaultValue) => GetValueWrapper(settings.GetValue, section, entry, defaultValue);

    public string GetValue(string section, string entry, string defaultValue) => GetValueWrapper(settings.GetValue, section, entry, defaultValue);

    // Private Functions
    private T GetValueWrapper<T>(Func<string, string, T, T> func, string section, string entry, T defaultValue)
    {
        return Wrapper(() => func(section, entry, defaultValue), defaultValue);
    }

    /// <summary>
    /// The lock lets only one caller at a time hold the buffer. Only a NullReferenceException is
    /// turned into defaultValue, and other exceptions reach the caller.
    /// </summary>
    private T Wrapper<T>(Func<T> func, T defaultValue)
    {
        if (settings == null) return defaultValue;
        lock (lockObject)
        {
            using (settings.Buffer())
            {
                try
                {
                    return func();
                }
                catch (NullReferenceException)
                {
                    return defaultValue;
                }
            }
        }
    }

    /// <summary>
    /// Unlike the generic overload, this one catches no exceptions from action.
    /// </summary>
    private void Wrapper(Action action)
    {
        if (settings == null) return;
        lock (lockObject)
        {
            using (settings.Buffer())
            {
                action();
            }
        }
    }

    public List<string> GetSectionNames()
    {
        return Wrapper(() => settings.GetSectionNames().ToList(), new List<string>());
    }

    public object GetValue(string section, string entry)
    {
        // This untyped read returns null when settings is null or the lookup throws a
        // NullReferenceException.
        return Wrapper(() => settings.GetValue(section, entry), null);
    }

    #endregion
}
