// Stand-in for Stimulsoft's service registry, data dictionary, activator and report.
using System;
using System.Collections.Generic;
using Stimulsoft.Base.Services;
using Stimulsoft.Report.Dictionary;

namespace Stimulsoft.Report
{
    public enum StiLoadServiceType
    {
        Database,
        Adapter
    }

    public static class StiConfig
    {
        private static readonly List<StiService> databases = new List<StiService> { new StiUndefinedDatabase(), new StiSqlDatabase(), new StiOracleDatabase() };

        private static readonly List<StiService> adapters = new List<StiService> { new StiSqlAdapterService() };

        public static bool IsSilverlight40;

        // The registered list itself: what a caller adds is registered.
        public static List<StiService> GetServices(StiLoadServiceType type)
        {
            return type == StiLoadServiceType.Database ? databases : adapters;
        }
    }

    public class StiReport
    {
        public byte[] Bytes { get; private set; }

        public void Load(byte[] bytes)
        {
            // Only keeps the bytes, whereas Stimulsoft's StiReport.Load reads the report's
            // contents from them.
            this.Bytes = bytes;
        }
    }

    public static class StiExceptionProvider
    {
        public static void Show(Exception exception, object owner)
        {
            Console.WriteLine("error: " + exception.Message);
        }
    }
}

namespace Stimulsoft.Base.Services
{
    public class StiService
    {
        public bool ServiceEnabled { get; set; } = true;
    }
}

namespace Stimulsoft.Base
{
    public static class StiActivator
    {
        public static object CreateObject(string typeName)
        {
            Type type = Type.GetType(typeName, false);
            return type == null ? null : Activator.CreateInstance(type);
        }
    }
}

namespace Stimulsoft.Report.Dictionary
{
    public class StiDatabase : StiService
    {
    }

    public class StiUndefinedDatabase : StiDatabase
    {
    }

    public class StiSqlDatabase : StiDatabase
    {
        public virtual bool IsBaseDatabase
        {
            get { return true; }
        }

        public virtual string DataAdapterType
        {
            get { return typeof(StiSqlAdapterService).FullName; }
        }
    }

    public class StiOracleDatabase : StiSqlDatabase
    {
        public override bool IsBaseDatabase
        {
            get { return false; }
        }

        public override string DataAdapterType
        {
            get { return typeof(StiOracleAdapterService).FullName; }
        }
    }

    public class StiSqlAdapterService : StiService
    {
    }

    public class StiOracleAdapterService : StiSqlAdapterService
    {
    }

    public enum StiDataType
    {
        Component,
        DataSource,
        DataColumn,
        Variable
    }

    [Flags]
    public enum StiRestrictionTypes
    {
        None = 0,
        DenyEdit = 1,
        DenyDelete = 2,
        DenyMove = 4
    }

    public class StiRestrictions : Dictionary<string, (StiDataType DataType, StiRestrictionTypes Types)>
    {
        public void Add(string name, StiDataType dataType, StiRestrictionTypes types)
        {
            this[name] = (dataType, types);
        }
    }
}
