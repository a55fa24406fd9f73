/*
 * Declares a settings store addressed by section and entry name. Typed reads each take a default
 * value; there is also an untyped read and a write that accepts any object. It can list section
 * and entry names, remove a section, and back up to a named XML file.
 */
using System;
using System.Collections.Generic;

namespace Welvanix.DisplayLink.CentralCore
{
    public interface IConfigSettings
    {
        List<String> GetEntryNames(String section);
        bool GetValue(String section, String entry, bool defaultValue);
        double GetValue(String section, String entry, double defaultValue);
        int GetValue(String section, String entry, int defaultValue);
        string GetValue(String section, String entry, string defaultValue);
        void RemoveSection(String section);
        void SetValue(String section, String entry, object value);
        List<String> GetSectionNames();
        object GetValue(String section, String entry);
        void Backup(string xmlFileName);
    }
}
