/*
 * Checks that DataHelper values set in one run are read back by a fresh Session on the same data
 * folder, and that the saved files do not hold the install date as plain text. The assembly
 * attribute turns off xUnit's parallel runs, because the tests share static state such as
 * DataHelper, EngineHost and Console.
 */
using System.IO;
using System.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class SavesTests
{
	[Fact]
	public void DataHelperValuesAreStoredEncryptedAndReadBackInANewRun()
	{
		Session first = new Session();
		first.Do("wait 3");
		DataHelper.totalCorrect_red = 42;
		DataHelper.RedCompletedLevel = 3;
		DataHelper.InstallDate = "2026-12-01 10:00:00";

		Session second = new Session(first.DataPath);
		second.Do("wait 3");
		Assert.Equal(42, DataHelper.totalCorrect_red);
		Assert.Equal(3, DataHelper.RedCompletedLevel);
		Assert.Equal("2026-12-01 10:00:00", DataHelper.InstallDate);
		// Values that were never set keep their defaults in the new run.
		Assert.False(DataHelper.isPremiumPackageUnlock);

		// Reads every file under the data folder: the key name must appear while its value does
		// not.
		string stored = string.Join("\n", Directory.GetFiles(first.DataPath, "*", SearchOption.AllDirectories).Select(File.ReadAllText));
		Assert.Contains("InstallDate", stored);
		Assert.DoesNotContain("2026-12-01", stored);
	}
}
