using SQLite4Unity3d;

namespace App.Gateways.Database
{
  public class DatabaseFile
  {
    public DatabaseFile(){}
    public DatabaseFile(int id, string url, int size, int state)
    {
      Id = id;
      Url = url;
      Size = size;
      State = state;
    }
    [PrimaryKey, AutoIncrement]
    public int Id { get; set; }

    /// <summary>
    /// Unique, so one row exists per remote URL even when several tours share the file.
    /// </summary>
    [Unique, NotNull]
    public string Url { get; set; }
    
    // local pathname on disk; set this when in status downloaded, 
    // because the local path can be different per platform
    [Unique]
    public string LocalUrl { get; set; }
    
    // filesize
    public int Size { get; set; }
    
    // State
    public enum DatabaseFileState
    {
      NotDownloaded,
      Downloaded,
      ToDelete
    }

    public DatabaseFile(string url)
    {
      Url = url;
    }

    /// <summary>
    /// Holds a DatabaseFileState value stored as an int; the enum order must not change or stored
    /// rows will be misread.
    /// </summary>
    public int State { get; set; }
  }
}
