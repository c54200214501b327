using System;
using System.IO;
using Mono.Data.Sqlite;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MeltaRo.Tests
{
	/// <summary>
	/// Gives each test a database of its own, made from the shipped schema and seed; the
	/// connection string of app.config finds it through DataDirectory.
	/// </summary>
	public abstract class FreshDatabase
	{
		protected FreshDatabase()
		{
			string folder = Path.Combine(Path.GetTempPath(), "meltaro-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			AppDomain.CurrentDomain.SetData("DataDirectory", folder + "/");
			string schema = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../src/MeltaRo/WebUI/App_Data/MeltaRo.sql"));
			using (SqliteConnection conn = new SqliteConnection("Data Source=" + Path.Combine(folder, "MeltaRo.db")))
			{
				conn.Open();
				using (SqliteCommand cmd = new SqliteCommand(schema, conn))
					cmd.ExecuteNonQuery();
			}
		}
	}
}
