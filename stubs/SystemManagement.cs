// Stand-in for System.Management (WMI, a Windows service). The instances come from the JSON file
// that the environment variable WMI_DATA_FILE names, read at each query:
//   { "Win32_BIOS": [ { "Name": "...", "BIOSVersion": ["a", "b"] } ], ... }
// Values keep WMI's types for the properties read: string, integer, true/false, an array of
// strings as string[], an array of integers as ushort[]. A class that the file lacks, or no file,
// makes Get() throw ManagementException, as WMI does for an invalid class.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web.Script.Serialization;

namespace System.Management
{
    public class ManagementException : Exception
    {
        public ManagementException(string message) : base(message)
        {
        }
    }

    public class ManagementObject
    {
        private readonly IDictionary<string, object> properties;

        internal ManagementObject(IDictionary<string, object> properties)
        {
            this.properties = properties;
        }

        /// <summary>
        /// The property's value; null for a property that the instance lacks.
        /// </summary>
        public object this[string propertyName]
        {
            get
            {
                object value;
                return properties.TryGetValue(propertyName, out value) ? WmiValue(value) : null;
            }
        }

        private static object WmiValue(object value)
        {
            object[] array = value as object[];
            if (array == null)
                return value;
            if (array.Length > 0 && array.All(element => element is int))
                return array.Select(element => Convert.ToUInt16(element)).ToArray();
            return array.Select(element => element as string).ToArray();
        }
    }

    public class ManagementObjectCollection : IEnumerable, IDisposable
    {
        private readonly List<ManagementObject> instances;

        internal ManagementObjectCollection(List<ManagementObject> instances)
        {
            this.instances = instances;
        }

        public IEnumerator GetEnumerator()
        {
            return instances.GetEnumerator();
        }

        public void Dispose()
        {
        }
    }

    public class ManagementObjectSearcher : IDisposable
    {
        private readonly string className;

        public ManagementObjectSearcher(string scope, string query)
        {
            className = query.Substring(query.IndexOf(" FROM ", StringComparison.OrdinalIgnoreCase) + 6).Trim();
        }

        public ManagementObjectCollection Get()
        {
            string dataFile = Environment.GetEnvironmentVariable("WMI_DATA_FILE");
            if (string.IsNullOrEmpty(dataFile) || !File.Exists(dataFile))
                throw new ManagementException("Invalid class: no WMI data file");
            IDictionary<string, object> classes =
                (IDictionary<string, object>)new JavaScriptSerializer().DeserializeObject(File.ReadAllText(dataFile));
            object instances;
            if (!classes.TryGetValue(className, out instances))
                throw new ManagementException("Invalid class " + className);
            return new ManagementObjectCollection(((object[])instances)
                .Select(instance => new ManagementObject((IDictionary<string, object>)instance)).ToList());
        }

        public void Dispose()
        {
        }
    }
}
