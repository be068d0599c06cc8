// Stand-in for System.Data.OleDb over SQLite (Mono.Data.Sqlite): Mono's OleDb is not
// implemented and the Jet provider can't be had. The values are those of the real enum.
namespace System.Data.OleDb
{
    public enum OleDbType
    {
        Integer = 3,
        Currency = 6,
        Date = 7,
        VarChar = 200
    }
}
