/*
 * Exposes a shared SQLite-net async connection together with a call that flushes its tables.
 */
using SQLite;

namespace OBLAVIK.XamarinApp.Services
{
    public interface IDatabaseService
    {
        SQLiteAsyncConnection Connection { get; }

        void FlushTables();
    }
}
