using System;
using System.Data.SqlClient;
using System.Linq;

namespace EvtaTix.Ascent.Common.Database
{
    public static class DatabaseConnectionHelper
    {
        /// <summary>
        /// SQL Server error numbers of failures that can pass on a retry: timeout (-2), lost or
        /// refused connections, deadlock victim (1205), and the service-busy errors of SQL Azure.
        /// </summary>
        private static readonly int[] TransientErrorNumbers = { -2, 53, 64, 121, 233, 1205, 10053, 10054, 10060, 10928, 10929, 40143, 40197, 40501, 40613 };

        /// <summary>
        /// True when the exception, or one it wraps, is a SqlException with a transient error number.
        /// </summary>
        public static bool IsTransientSqlException(Exception exception)
        {
            for (var e = exception; e != null; e = e.InnerException)
            {
                if (e is SqlException sqlException && sqlException.Errors.Cast<SqlError>().Any(error => TransientErrorNumbers.Contains(error.Number)))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
