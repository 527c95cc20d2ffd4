/*
 * Opens a SQLite database file in the persistent data path, hands it to a callback, then always
 * closes and deletes it.
 */
using System;
using System.IO;
using SQLite4Unity3d;
using UnityEngine;

namespace Tests.TestsExtensions {
  public static class DbEx {
    public static void Wrap(Action<SQLiteConnection> action) {
      var path = Application.persistentDataPath + "/test.db";
      var connection = new SQLiteConnection(path,
        SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create, false);

        try {
        action(connection);
      } finally {
        // The connection is disposed before the file is deleted so its handle is released first.
        connection.Dispose();
        File.Delete(path);
      }
    }
  }
}
