/*
 * Tests that drive the app through User, which sets the app-data folder, optionally seeds records
 * through LocalDbService, starts the app and then taps and types by the text on screen. Each test
 * checks the rendered screen text for what an empty, cleared or unreadable entry stores, what is
 * refused and what a declined delete keeps. User.Start sets a process-wide environment variable,
 * so these tests depend on the assembly-wide setting in User.cs that turns off parallel test runs.
 */
using Microsoft.Maui.Storage;
using myEMSInfo.Data;
using SQLite;

namespace myEMSInfo.Tests;

/// <summary>The rules that the jobs rest on: what a harmless mistake stores, what is refused, what is kept.</summary>
public class RuleTests
{
    /// <summary>
    /// Seeds one patient named Alice, starts the app and taps her entry, so the caller starts from
    /// her menu screen.
    /// </summary>
    static User OpenAlice() => User.Start(db => db.Create(new Patient { PatientName = "Alice" })).Tap("Alice");

    [Fact]
    public void ANewEmptyDataFolderHasTheNineTablesBeforeTheFirstQuery()
    {
        // The "new" subfolder is never created here, so LocalDbService starts on a location with
        // no folder and no database file.
        var folder = Path.Combine(Directory.CreateTempSubdirectory("myEMSInfo").FullName, "new");
        Environment.SetEnvironmentVariable(FileSystem.AppDataVariable, folder);

        // Only the constructor runs before the table count, so the tables must exist before any
        // query. The count skips SQLite's internal sqlite_ tables.
        new LocalDbService();
        using (var connection = new SQLiteConnection(Path.Combine(folder, "MedicalInfo.db3")))
            Assert.Equal(9, connection.ExecuteScalar<int>("select count(*) from sqlite_master where type = 'table' and name not like 'sqlite_%'"));

        // Starting the app on the same folder shows that the schema the constructor made can store
        // a patient. List items render as "[number] text".
        var user = User.Start(folder: folder).Tap("Patients Maintenance").Type("PatientName", "Alice").Tap("Save").Back();
        Assert.Contains("] Alice", user.Screen);
    }

    [Fact]
    public void PatientSavedWithAnEmptyNameIsNotStored()
    {
        var user = User.Start().Tap("Patients Maintenance").Tap("Save").Back();

        // List items render as "[number] text", so no match means the patient list is empty.
        Assert.DoesNotMatch(@"\[\d+\] ", user.Screen);
    }

    [Fact]
    public void DeleteAnsweredNoKeepsThePatient()
    {
        // Declining the delete prompt must keep Alice, and the later save must store Bob as a new
        // record rather than overwriting her.
        var user = User.Start(db => db.Create(new Patient { PatientName = "Alice" }))
            .Tap("Patients Maintenance").Tap("Alice").Answer("Delete").Answer("No")
            .Type("PatientName", "Bob").Tap("Save").Back();

        Assert.Contains("] Alice", user.Screen);
        Assert.Contains("] Bob", user.Screen);
    }

    [Theory]
    [InlineData("Allergies", "Allergy")]
    [InlineData("Medication", "Medication Name")]
    [InlineData("Past Medical History", "Medical Event")]
    [InlineData("Immunization History", "VaccineName Name")]
    [InlineData("Family Medical History", "Major Condition")]
    [InlineData("Advanced Directives", "AD Custodian")]
    [InlineData("Notifications", "Person")]
    public void RecordSavedWithoutItsNameIsNotStored(string menu, string name)
    {
        // Typing "" clears the name field explicitly.
        var user = OpenAlice().Tap(menu).Tap("Maintenance").Type(name, "").Tap("Save").Back();

        Assert.Contains("No results matched your filter.", user.Screen);
    }

    [Theory]
    [InlineData("Allergies", "Allergy", "Latex  Type:  Not Selected")]
    [InlineData("Past Medical History", "Medical Event", "Current Status:  Not Selected")]
    [InlineData("Advanced Directives", "AD Custodian", "AD Type: Not Selected")]
    public void RecordWithoutAPickerChoiceIsStoredAsNotSelected(string menu, string name, string shown)
    {
        var user = OpenAlice().Tap(menu).Tap("Maintenance").Type(name, "Latex").Tap("Save").Back();

        Assert.Contains(shown, user.Screen);
    }

    [Fact]
    public void FamilyHistoryWithEmptyOrUnreadableAgesStoresZero()
    {
        // Filling in the ages and then clearing them shows that an emptied field, and not only an
        // untouched one, stores zero. "45.5" is the unreadable case.
        var user = OpenAlice().Tap("Family Medical History").Tap("Maintenance").Type("Major Condition", "Asthma")
            .Type("Age at Diagnosis", "50").Type("Age at Death", "70").Type("Age at Diagnosis", "").Type("Age at Death", "").Tap("Save")
            .Type("Major Condition", "Gout").Type("Age at Diagnosis", "45.5").Tap("Save").Back();

        // With n matches, Split returns n+1 pieces, so 2 means both records show zero ages.
        Assert.Equal(2, user.Screen.Split("Age at Diagnosis:  0  Age at Death:  0").Length - 1);
    }

    [Fact]
    public void PersonalWithoutBloodTypeIsNotSelectedAndASecondRecordIsRefused()
    {
        var user = OpenAlice().Tap("Personal").Tap("Maintenance").Type("Last Name", "Smith").Type("Weight Lbs", "").Tap("Save");

        // A second personal record for the same patient is refused with a dialog, and "OK"
        // dismisses it.
        user.Type("Last Name", "Jones").Tap("Save");
        Assert.Contains("The personal information for this patient already exist.", user.Screen);
        user.Answer("OK").Back();

        Assert.Contains("Blood Type:  Not Selected", user.Screen);
        Assert.Contains("Smith", user.Screen);
        Assert.DoesNotContain("Jones", user.Screen);

        // Editing the one existing record is allowed, even with Height cleared.
        user.Tap("Maintenance").Tap("Smith").Answer("Edit").Type("Last Name", "Brown").Type("Height in Inches", "").Tap("Save").Back();
        Assert.Contains("Brown", user.Screen);
    }
}
