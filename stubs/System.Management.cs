// Stand-in for System.Management (WMI, a Windows service; Mono's copy throws NotImplementedException).
// A query yields one object whose "SerialNumber" is read from this machine: the board's is the
// machine id (/etc/machine-id, where there is one), the BIOS's the host name.
using System;
using System.Collections.Generic;
using System.IO;

namespace System.Management
{
	public class ManagementBaseObject
	{
		private readonly string serialNumber;

		internal ManagementBaseObject(string serialNumber)
		{
			this.serialNumber = serialNumber;
		}

		public object this[string propertyName] => propertyName == "SerialNumber" ? serialNumber : null;
	}

	public class ManagementObjectSearcher
	{
		private readonly string query;

		public ManagementObjectSearcher(string queryString)
		{
			query = queryString;
		}

		public IEnumerable<ManagementBaseObject> Get()
		{
			string serial = query.Contains("Win32_BaseBoard") && File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName;
			yield return new ManagementBaseObject(serial);
		}
	}
}
