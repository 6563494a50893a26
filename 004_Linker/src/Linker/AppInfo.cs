/*
 * Holds a group of user, tax, machine, licensing and permission values as one mutable record that
 * other code fills in and reads. Each property passes straight through to its own private field
 * with no checks or conversion. So any value is stored as given, including null strings, negative
 * numbers or an end date before the start date. Only the constructor sets anything by itself, and
 * only the two validity dates.
 */
namespace Linker
{
    using System;
    using System.Runtime.CompilerServices;

    public class AppInfo
    {
        private string userID;
        private string taxCode;
        private int machineNo;
        private string bizCode;
        private DateTime validStartDate;
        private DateTime validEndDate;
        private int licenseDays;
        private string functionPermissions;
        private int serviceID;
        private int dataSource;

        /// <summary>
        /// Both dates get the same fixed moment instead of the DateTime default, so a fresh
        /// instance reports equal start and end dates until a caller overwrites them. Integer
        /// fields start at zero and strings at null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public AppInfo()
        {
            this.ValidStartDate = new DateTime(1899, 12, 31, 0, 0, 0);
            this.ValidEndDate = new DateTime(1899, 12, 31, 0, 0, 0);
        }

        public string UserID
        {
            // NoInlining on every accessor keeps each get and set as a real method call rather
            // than letting the JIT fold it into the caller. The stored value behaves the same
            // either way.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.userID;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.userID = value;
            }
        }

        public string TaxCode
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.taxCode;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.taxCode = value;
            }
        }

        public int MachineNo
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.machineNo;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.machineNo = value;
            }
        }

        public string BizCode
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.bizCode;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.bizCode = value;
            }
        }

        /// <summary>
        /// Nothing ties ValidStartDate, ValidEndDate and LicenseDays together, and setting one
        /// never updates the others. A caller that needs them consistent must set all three.
        /// </summary>
        public DateTime ValidStartDate
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.validStartDate;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.validStartDate = value;
            }
        }

        public DateTime ValidEndDate
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.validEndDate;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.validEndDate = value;
            }
        }

        public int LicenseDays
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.licenseDays;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.licenseDays = value;
            }
        }

        /// <summary>
        /// Kept as one raw string; this class neither parses nor validates its contents.
        /// </summary>
        public string FunctionPermissions
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.functionPermissions;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.functionPermissions = value;
            }
        }

        public int ServiceID
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.serviceID;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.serviceID = value;
            }
        }

        /// <summary>
        /// An unrestricted int like ServiceID and MachineNo; zero is what an unset instance
        /// reports.
        /// </summary>
        public int DataSource
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.dataSource;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.dataSource = value;
            }
        }
    }
}
