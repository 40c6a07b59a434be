/*
 * Keeps up to five SQL Server connections in a fixed slot array, with a parallel in-use flag
 * array, and one lock guards both. Cn hands out a slot. It prefers an idle open connection, then
 * an empty or closed slot that it opens, and it waits and retries when no slot is free. The query
 * and command methods take a connection from Cn and give it back through Liberar in their finally
 * blocks, so each successful Cn call needs a matching Liberar. Cerrar closes and drops every slot,
 * while Probar tests the connection string on a separate connection outside the pool.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Threading.Tasks;
using System.Threading;

namespace Sync.Clases
{
    public class Base
    {
        /// <summary>
        /// Connection string used for every pooled connection and for Probar.
        /// </summary>
        private readonly string _Cs;
        /// <summary>
        /// Slots are filled lazily by Cn; a null entry means no connection has been created there
        /// yet, or Cerrar has cleared it.
        /// </summary>
        private readonly SqlConnection[] _Cns;
        /// <summary>
        /// Marks the slots handed out and not yet given back through Liberar.
        /// </summary>
        private readonly bool[] _Uso = new bool[MAX_CONNECTIONS];
        /// <summary>
        /// Guards both _Cns and _Uso; Cn, Liberar and Cerrar only touch the arrays while holding
        /// it.
        /// </summary>
        private readonly object _Blk = new();
        /// <summary>
        /// Seconds to wait before retrying in Cn, multiplied into 5000 milliseconds for Task.Delay.
        /// </summary>
        private readonly int _Lmt = 5;        

        public Base(string Cstr)
        {
            _Cs = Cstr;
            _Cns = new SqlConnection[MAX_CONNECTIONS];
            for (int i = 0; i < MAX_CONNECTIONS; i++)
            {
                _Cns[i] = null;
            }
        }

        /// <summary>
        /// Returns a connection whose slot is marked in use; the caller owns it until passing it to
        /// Liberar.
        /// </summary>
        public async Task<SqlConnection> Cn()
        {
            SqlConnection cn = null;

            lock (_Blk)
            {
                // An open connection that no caller holds is handed out again.
                for (int i = 0; i < MAX_CONNECTIONS; i++)
                {
                    if (_Cns[i] != null && !_Uso[i])
                    {
                        if (_Cns[i].State == ConnectionState.Open || _Cns[i].State == ConnectionState.Connecting)
                        {
                            _Uso[i] = true;
                            return _Cns[i];
                        }
                    }
                }

                // Second pass: an empty slot gets a new connection, or an idle closed one is taken
                // to be reopened. Opening happens after the lock is released, so the slot is
                // marked in use first to keep other callers off it.
                for (int x = 0; x < MAX_CONNECTIONS; x++)
                {
                    if (_Cns[x] == null || (!_Uso[x] && _Cns[x].State == ConnectionState.Closed))
                    {
                        if (_Cns[x] == null)
                        {
                            _Cns[x] = new SqlConnection(_Cs);
                        }

                        _Uso[x] = true;
                        cn = _Cns[x];
                        break;
                    }
                }

            }

            // Reached when every slot is held by a caller or broken; waits outside the lock, so
            // Liberar can give a slot back.
            if (cn == null)
            {
                await Task.Delay(_Lmt * 1000);
                return await Cn();
            }

            try
            {
                if (cn.State != ConnectionState.Open && cn.State != ConnectionState.Connecting)
                {
                    // Opened outside the lock, because C# does not allow await inside a lock
                    // statement.
                    await cn.OpenAsync();
                }

                return cn;
            }
            catch (SqlException)
            {
                // On a SQL failure it gives the slot back, waits _Lmt seconds and tries again, with
                // no limit on attempts.
                Liberar(cn);
                await Task.Delay(_Lmt * 1000);
                return await Cn();
            }
        }

        /// <summary>
        /// Gives the slot back for the next caller. Connections stay in the pool; closing them is
        /// left to Cerrar.
        /// </summary>
        public void Liberar(SqlConnection connection)
        {
            lock (_Blk)
            {
                // IndexOf compares references here, so only a connection taken from this pool
                // matches; any other connection, or one whose slot Cerrar has already cleared,
                // gives -1 and is ignored.
                int i = Array.IndexOf(_Cns, connection);
                if (i >= 0)
                    _Uso[i] = false;
            }
        }

        /// <summary>
        /// Closes and disposes every created connection, whether or not a caller currently holds
        /// it, and empties its slot so the next Cn builds a fresh one.
        /// </summary>
        public async Task Cerrar()
        {
            lock (_Blk)
            {
                for (int i = 0; i < MAX_CONNECTIONS; i++)
                {
                    if (_Cns[i] != null)
                    {
                        try
                        {
                            _Cns[i].Close();
                            _Cns[i].Dispose();
                            _Cns[i] = null;
                            _Uso[i] = false;
                        }
                        catch (Exception)
                        {
                            //Se requiere el cierre para garantizar
                            //la apertura en sesion posterior
                        }
                    }
                }
            }

            // No asynchronous work happens; the method only returns an already-completed task.
            await Task.CompletedTask;
        }

        /// <summary>
        /// Returns an empty string when a fresh connection opens, otherwise a message describing
        /// the failure; that connection is never added to the pool and is closed in finally.
        /// </summary>
        public async Task<string> Probar()
        {
            SqlConnection cn = null;

            try
            {
                // Cancels the open after three seconds, which surfaces as the
                // OperationCanceledException caught below.
                using (var cts = new CancellationTokenSource(TimeSpan.FromSeconds(3)))
                {
                    cn = new SqlConnection(_Cs);
                    await cn.OpenAsync(cts.Token);
                    // The failure message appends the value returned by the running App's Cnstr.
                    return (cn.State == ConnectionState.Open || cn.State == ConnectionState.Connecting) 
                        ? string.Empty : "Error en servidor SQL" + (Avalonia.Application.Current as App).Cnstr();
                }                
            }
            catch (OperationCanceledException)
            {
                return "La operación de conexión ha excedido el tiempo límite.";
            }
            catch (Exception e)
            {
                return "Error al conectar: " + e.Message;
            }
            finally
            {
                if (cn != null)
                {
                    cn.Close();
                    cn.Dispose();
                }
            }
        }

        /// <summary>
        /// Runs a query and loads all rows into a DataTable; any exception, including one from Cn
        /// or the reader, yields null instead.
        /// </summary>
        public async Task<DataTable> EjecutarConsultaAsync(string sql, SqlParameter[] parametros = null)
        {
            SqlConnection cn = null;

            try
            {
                cn = await Cn();

                using (SqlCommand cmd = new SqlCommand(sql, cn))
                {
                    if (parametros != null)
                    {
                        cmd.Parameters.AddRange(parametros);
                    }

                    // CloseConnection makes disposing the reader close the pooled connection, so
                    // after Liberar the slot is idle and Closed, and Cn reopens it on the next
                    // call.
                    using (SqlDataReader reader = await cmd.ExecuteReaderAsync(CommandBehavior.CloseConnection))
                    {
                        DataTable dataTable = new DataTable();
                        dataTable.Load(reader);

                        return dataTable;
                    }
                }
            }
            catch (Exception)
            {
                return null;
            }
            finally
            {
                if (cn != null)
                {
                    Liberar(cn);
                }
            }
        }

        /// <summary>
        /// Returns the affected row count as an int on success, the SqlException object itself on a
        /// SQL error, or -1 for any other exception, so callers must check the result's type.
        /// </summary>
        public async Task<object> EjecutarComandoAsync(string sql, SqlParameter[] parametros = null)
        {
            SqlConnection cn = null;

            try
            {
                cn = await Cn();

                using (SqlCommand cmd = new SqlCommand(sql, cn))
                {
                    if (parametros != null)
                    {
                        cmd.Parameters.AddRange(parametros);
                    }

                    return await cmd.ExecuteNonQueryAsync();
                }
            }
            catch (SqlException e)
            {
                return e;
            }
            catch (Exception)
            {
                return -1;
            }
            finally
            {
                if (cn != null)
                {
                    Liberar(cn);
                }
            }
        }

        /// <summary>
        /// Slot count for _Cns and _Uso; because it is static, it is set before the instance
        /// initializer of _Uso reads it.
        /// </summary>
        private static readonly int MAX_CONNECTIONS = 5;
    }
}
