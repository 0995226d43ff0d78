/*
 * Contract for a database connection: query hands rows to a reader callback, two non-query forms
 * return ints, plus commit, rollback, open and close.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace Model.Abstract
{
    public interface ISqlConnectionDB
    {
        void query(string sql, Action<IDataReader> read, List<IDataParameter> parameters = null);

        int nonQuery(string sql, List<IDataParameter> parameters = null);

        int nonQueryScalar(string sql, List<IDataParameter> parameters = null);

        bool commit();

        bool rollback();

        void open();

        void close();
    }
}
