/*
 * Stand-in for WMI (System.Management), which Mono does not implement, as far as QuavoTec.PortManagement
 * lists Windows accounts with it. Only the class Win32_UserAccount is served: it lists this machine's
 * local accounts from /etc/passwd, each with its user name as Name and the machine name as Domain.
 * Only the members the callers use are here.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace System.Management
{
    public class SelectQuery
    {
        public SelectQuery(string className)
        {
            ClassName = className;
        }

        public string ClassName { get; set; }
    }

    public class ManagementObjectSearcher
    {
        readonly SelectQuery query;

        public ManagementObjectSearcher(SelectQuery query)
        {
            this.query = query;
        }

        public ManagementObjectCollection Get()
        {
            if (query.ClassName != "Win32_UserAccount")
                throw new NotSupportedException("Only Win32_UserAccount is served here.");
            return new ManagementObjectCollection(File.ReadAllLines("/etc/passwd")
                .Where(line => line.Contains(":"))
                .Select(line => new ManagementObject(new Dictionary<string, object>
                {
                    { "Name", line.Substring(0, line.IndexOf(':')) },
                    { "Domain", Environment.MachineName }
                })).ToList());
        }
    }

    public class ManagementObjectCollection : IEnumerable
    {
        readonly List<ManagementObject> objects;

        internal ManagementObjectCollection(List<ManagementObject> objects)
        {
            this.objects = objects;
        }

        public IEnumerator GetEnumerator()
        {
            return objects.GetEnumerator();
        }
    }

    public class ManagementObject
    {
        readonly Dictionary<string, object> properties;

        internal ManagementObject(Dictionary<string, object> properties)
        {
            this.properties = properties;
        }

        public object this[string propertyName]
        {
            get { return properties[propertyName]; }
        }
    }
}
