/*
 * Tests the app end to end the way a user drives it. User.Start launches the app, seeding the
 * database first through the delegate it is given. The test then chains Tap, Type, Pick, Date,
 * Answer and Back calls on the running app. Assertions read User.Screen as text: its first line
 * names the page as "=== title ===", and each request made to the phone's dialler, messaging or
 * file viewer appears as a line beginning ">>". Maintain holds the add, edit, delete and explain
 * sequence shared by the pages that list records of one kind, and each of those tests passes it
 * that page's field labels and expected texts.
 */
using myEMSInfo.Data;

namespace myEMSInfo.Tests;

/// <summary>One test a job of the app, started as the phone starts it and touched as a user touches it.</summary>
public class JobTests
{
    /// <summary>
    /// A birth date 40 years and 200 days before today, formatted the way Date and DateTime.Parse
    /// take it. This keeps the age the app computes at 40 on whatever day the tests run, well clear
    /// of a birthday on either side.
    /// </summary>
    static readonly string Age40 = DateTime.Today.AddYears(-40).AddDays(-200).ToString("yyyy-MM-dd");

    /// <summary>
    /// Seeds a single patient named Alice and taps her entry on the start page, which leads to her
    /// Medical Info page.
    /// </summary>
    static User OpenAlice() => User.Start(db => db.Create(new Patient { PatientName = "Alice" })).Tap("Alice");

    /// <summary>Save creates a record, which the info page lists when it appears again; Edit fills the fields and the
    /// next Save updates it; Delete asks first; the info button opens the page's explanation.</summary>
    static User Maintain(string menu, Action<User> fill, string[] shown, Action<User> edit, string edited, string explained)
    {
        // The menu button opens the page that lists one kind of record, and its Maintenance button
        // opens the form for that kind.
        var user = OpenAlice().Tap(menu).Tap("Maintenance");
        fill(user);
        // Back after Save returns to the list page, which must then show every text in shown for
        // the new record.
        user.Tap("Save").Back();
        Assert.All(shown, text => Assert.Contains(text, user.Screen));

        // Tapping the first shown text selects the record, and the dialog that follows is answered
        // with Edit so that the form is filled with the saved values before edit changes one
        // field.
        edit(user.Tap("Maintenance").Tap(shown[0]).Answer("Edit"));
        user.Tap("Save").Back();
        Assert.Contains(edited, user.Screen);
        // Seeing the edited text without the old one proves that Save updated the record instead
        // of adding a second one.
        Assert.DoesNotContain(shown[0], user.Screen);

        // Delete must ask for confirmation before anything is removed. After Yes, the list page
        // shows its empty message, so the single record is gone.
        user.Tap("Maintenance").Tap(edited).Answer("Delete");
        Assert.Contains("Are you sure you want to delete?", user.Screen);
        user.Answer("Yes").Back();
        Assert.Contains("No results matched your filter.", user.Screen);

        // The info button is listed on screen as "image info.jpg", and it must open the
        // explanation page titled by explained.
        Assert.StartsWith($"=== {explained} ===", user.Tap("image info.jpg").Screen);
        // Returns on the list page, now empty, so callers can go on adding records there.
        return user.Back();
    }

    [Fact]
    public void StartListsTheStoredPatientsAndTheDisclaimer()
    {
        // The seeding delegate runs before the app starts, so Alice is already stored when the
        // start page loads its list.
        var user = User.Start(db => db.Create(new Patient { PatientName = "Alice" }));

        Assert.StartsWith("=== Patient Info ===", user.Screen);
        Assert.Contains("] Alice", user.Screen);
        Assert.Contains("Disclaimer:  This information is only accurate", user.Screen);
    }

    [Fact]
    public void PatientsAreAddedEditedAndDeleted()
    {
        // Two patients are added, Bob is renamed Robert, and Alice is deleted. The assertions
        // below check all three changes at once.
        var user = User.Start().Tap("Patients Maintenance")
            .Type("PatientName", "Alice").Tap("Save")
            .Type("PatientName", "Bob").Tap("Save")
            .Tap("Bob").Answer("Edit").Type("PatientName", "Robert").Tap("Save")
            .Tap("Alice").Answer("Delete").Answer("Yes")
            .Back();

        Assert.Contains("] Robert", user.Screen);
        Assert.DoesNotContain("Alice", user.Screen);
        // The absence of Bob shows that the edit replaced the name instead of saving a new
        // patient.
        Assert.DoesNotContain("Bob", user.Screen);
    }

    /// <summary>
    /// Each row gives the button's text on Medical Info, the title of the page it opens, and a
    /// heading that must carry the patient's name.
    /// </summary>
    [Theory]
    [InlineData("Summary", "Summary Info", "Summary Info for Alice!")]
    [InlineData("Personal", "Personal Info", "Personal Info for Alice!")]
    [InlineData("Allergies", "Allergies", "Allergy Info for Alice!")]
    [InlineData("Medication", "Medications", "Medications Info for Alice!")]
    [InlineData("Past Medical History", "Past Medical History", "Past Medical Info for Alice!")]
    [InlineData("Immunization History", "Immunization History", "Vaccine Info for Alice!")]
    [InlineData("Family Medical History", "Family Medical History", "Family Medical Info for Alice!")]
    [InlineData("Advanced Directives", "Advanced Directives", "Advanced Directive Info for Alice!")]
    [InlineData("Notifications", "Notifications", "Notification Info for Alice!")]
    public void MedicalInfoButtonOpensItsPageForThePatient(string button, string title, string heading)
    {
        var user = OpenAlice();
        Assert.Contains("Medical Info for Alice!", user.Screen);

        user.Tap(button);
        Assert.StartsWith($"=== {title} ===", user.Screen);
        Assert.Contains(heading, user.Screen);

        // Two Backs must return first to Medical Info and then to the start page, in the order the
        // pages were opened.
        Assert.StartsWith("=== Medical Info ===", user.Back().Screen);
        Assert.StartsWith("=== Patient Info ===", user.Back().Screen);
    }

    [Fact]
    public void SummaryShowsEveryRecordAndDialsTheContacts()
    {
        // An async seeding delegate is also accepted. Every record uses PatientID 1 and relies on
        // Alice, the first patient created, getting that id.
        var user = User.Start(async db =>
        {
            await db.Create(new Patient { PatientName = "Alice" });
            await db.CreatePersonal(new Personal
            {
                PatientID = 1, Lastname = "Smith", Firstname = "Alice", DateOfBirth = DateTime.Parse(Age40), Weight = 150,
                EmergencyContact = "Bob", EmergencyNumber = "555-0101", Guardian = "Carol", GuardianNumber = "555-0102",
            });
            await db.CreateAllergies(new Allergies { PatientID = 1, AllergyName = "Peanuts", AllergyType = "Food" });
            await db.CreateMedications(new Medications { PatientID = 1, MedicationName = "Aspirin", Dose = "81 mg", Frequency = "Daily" });
            await db.CreatePastMedical(new PastMedical { PatientID = 1, ProcedureIllness = "Appendectomy", ProIllTimeframe = "2010", CurrentStatus = "Remission" });
            await db.CreateVaccineHistory(new VaccineHistory { PatientID = 1, VaccineName = "Tetanus", YearAdministered = "2020", MonthAdministered = "06" });
            await db.CreateFamMedHistory(new FamMedHistory { PatientID = 1, MajorCondition = "Diabetes", AgeDiagnosis = 50, AgeDeath = 0 });
            await db.CreateAdvanceDirectives(new AdvanceDirectives { PatientID = 1, ADType = "Living Will", ADCustodian = "Dave", ADCustodianInfo = "555-0103" });
            await db.CreateAdvanceDirectives(new AdvanceDirectives { PatientID = 1, ADType = "POLST", ADCustodian = "Eve" });
        }).Tap("Alice").Tap("Summary");

        Assert.Contains("Summary Info for Alice!", user.Screen);
        Assert.Contains("Weight:  150 Lbs  68.03 Kgs", user.Screen);
        // The birth date from Age40 gives an age of 40 on any day.
        Assert.Contains("Current Age:  40", user.Screen);
        Assert.All(new[] { "Smith, Alice", "Peanuts", "Aspirin", "Appendectomy", "Tetanus", "2020/06", "Diabetes", "Living Will", "Dave" },
            text => Assert.Contains(text, user.Screen));
        // Tap with an index picks the nth element showing that text. The first three phone buttons
        // dial the emergency contact, the guardian and the first directive's custodian, in that
        // order.
        Assert.Contains(">> dialler calls 555-0101", user.Tap("image phone.png", 1).Screen);
        Assert.Contains(">> dialler calls 555-0102", user.Tap("image phone.png", 2).Screen);
        Assert.Contains(">> dialler calls 555-0103", user.Tap("image phone.png", 3).Screen);
        // The fourth phone button belongs to the POLST directive, which has no custodian number,
        // so no dialler request appears.
        Assert.DoesNotContain(">> dialler", user.Tap("image phone.png", 4).Screen);
    }

    [Fact]
    public void PersonalRecordIsCreatedShownEditedAndDeleted()
    {
        var user = OpenAlice().Tap("Personal").Tap("Maintenance");
        // The form opens with its first field, Last Name, focused.
        Assert.Contains("[1 Last Name: ] (focused)", user.Screen);

        user.Type("Last Name", "Smith").Type("First Name", "Alice").Date(Age40)
            .Type("Emergency  Contact", "Bob").Type("EmergencyNumber", "555-0101").Type("Guardian(POA) Number", "555-0102")
            .Pick("Select type", "O-Neg").Type("Weight Lbs", "150").Tap("Save").Back();

        Assert.Contains("Smith, Alice", user.Screen);
        Assert.Contains("Blood Type:  O-Neg", user.Screen);
        Assert.Contains("Weight:  150 Lbs  68.03 Kgs", user.Screen);
        Assert.Contains("Current Age:  40", user.Screen);
        Assert.Contains(">> dialler calls 555-0101", user.Tap("image phone.png", 1).Screen);
        Assert.Contains(">> dialler calls 555-0102", user.Tap("image phone.png", 2).Screen);

        // Only the last name is changed. The blood type still shown afterwards proves that Edit
        // carried the other saved values into the form.
        user.Tap("Maintenance").Tap("Smith").Answer("Edit").Type("Last Name", "Jones").Tap("Save").Back();
        Assert.Contains("Jones, Alice", user.Screen);
        Assert.Contains("Blood Type:  O-Neg", user.Screen);

        user.Tap("Maintenance").Tap("Jones").Answer("Delete").Answer("Yes");
        // After the only personal record is deleted, the page shows its own empty message instead
        // of the filter message that Maintain expects.
        Assert.Contains("No Personal Info available.", user.Screen);
    }

    /// <summary>
    /// Arguments in order: menu button, form filling, texts the list must show (the first is tapped
    /// to edit), the edit, the edited text and the explanation page title.
    /// </summary>
    [Fact]
    public void AllergiesAreMaintained() => Maintain("Allergies",
        user => user.Type("Allergy", "Peanuts").Pick("Select type", "Food"),
        ["Peanuts", "Type:  Food"], user => user.Type("Allergy", "Shellfish"), "Shellfish", "Allergies Explained");

    [Fact]
    public void MedicationsAreMaintained() => Maintain("Medication",
        user => user.Type("Medication Name", "Aspirin").Type("Doze", "81 mg").Type("Frequency", "Daily"),
        ["Aspirin", "Dose:  81 mg  When:  Daily"], user => user.Type("Medication Name", "Ibuprofen"), "Ibuprofen", "Medications Explained");

    [Fact]
    public void PastMedicalHistoryIsMaintained() => Maintain("Past Medical History",
        user => user.Type("Medical Event", "Appendectomy").Type("Starting", "2010").Pick("Select type", "Remission"),
        ["Appendectomy", "Starting:  2010", "Current Status:  Remission"], user => user.Type("Medical Event", "Fracture"), "Fracture", "Past Medical History Explained");

    [Fact]
    public void ImmunizationHistoryIsMaintained() => Maintain("Immunization History",
        user => user.Type("VaccineName Name", "Tetanus").Type("Year Administered (YYYY)", "2020").Type("Month Administered (MM)", "06")
            .Type("Provider Clinic", "City Clinic").Type("Vaccine Manufacturer", "Acme"),
        ["Tetanus", "2020/06", "Provider/Clinic: City Clinic  Manufacturer:  Acme"], user => user.Type("VaccineName Name", "Measles"), "Measles", "Immunization History Explained");

    [Fact]
    public void FamilyMedicalHistoryIsMaintained() => Maintain("Family Medical History",
        user => user.Type("Major Condition", "Diabetes").Type("Age at Diagnosis", "50").Type("Age at Death", "70")
            .Type("Cause of Death", "Stroke").Type("Family Structure", "Father"),
        ["Diabetes", "Age at Diagnosis:  50  Age at Death:  70", "Stroke", "Father"], user => user.Type("Major Condition", "Asthma"), "Asthma", "Family Medical History Explained");

    [Fact]
    public void AdvanceDirectivesAreMaintainedAndDialTheCustodian()
    {
        var user = Maintain("Advanced Directives",
            user => user.Pick("Select type", "Living Will").Type("AD Custodian", "Dave").Type("AD Custodian Contact Number", "555-0103")
                .Date("2020-01-02").Type("AD Location", "Safe"),
            ["Living Will", "Custodian:  Dave", "Contact Number:  555-0103", "Location:  Safe"], user => user.Pick("Select type", "POLST"), "POLST", "Advanced Directives Explained");

        // The assertions below require Save to clear the form: the record saved for Eve gets no
        // contact number, while Dave's keeps 555-0103.
        user.Tap("Maintenance").Type("AD Custodian", "Dave").Type("AD Custodian Contact Number", "555-0103").Tap("Save")
            .Type("AD Custodian", "Eve").Tap("Save").Back();
        Assert.Contains(">> dialler calls 555-0103", user.Tap("image phone.png", 1).Screen);
        // The page catches the ArgumentNullException that the dialler throws for a blank number
        // and shows its message after "Could not open phone dialer:".
        Assert.Contains("Could not open phone dialer:  Value cannot be null.", user.Tap("image phone.png", 2).Screen);
    }

    [Fact]
    public void NotificationsAreMaintainedDialledAndTexted()
    {
        var user = Maintain("Notifications",
            user => user.Type("Person", "Bob").Type("Relationship", "Son").Type("Phone Number", "555-0101"),
            ["Bob", "Relationship:  Son"], user => user.Type("Person", "Robert"), "Robert", "Notifications Explained");

        // Bob and Carol are saved as two contacts. The message is then typed into the list page's
        // text box, which every text button below sends.
        user.Tap("Maintenance").Type("Person", "Bob").Type("Phone Number", "555-0101").Tap("Save")
            .Type("Person", "Carol").Type("Phone Number", "555-0102").Tap("Save").Back()
            .Type("Type your message here.", "On the way to the hospital");

        Assert.Contains(">> dialler calls 555-0102", user.Tap("image phone.png", 2).Screen);
        // A contact's own text button sends the message to that one number only.
        Assert.Contains(">> messaging composes \"On the way to the hospital\" to 555-0101", user.Tap("image textphone.jpg", 1).Screen);
        // Send Text to All addresses every listed contact, in list order.
        Assert.Contains(">> messaging composes \"On the way to the hospital\" to 555-0101, 555-0102", user.Tap("Send Text to All").Screen);
    }

    [Fact]
    public void AboutCopiesThePackagedPdfOnceAndOpensIt()
    {
        var user = User.Start();
        // DataFolder is the app's data folder for this run, where the About button copies the
        // packaged PDF.
        var copy = Path.Combine(user.DataFolder, "myEMSInfo.pdf");

        Assert.Contains($">> file viewer opens {copy}", user.Tap("About").Screen);
        // The copy is the packaged file itself, so it begins with the PDF header.
        Assert.StartsWith("%PDF-", File.ReadAllText(copy));

        // Overwriting the copy and tapping About again shows that an existing copy is opened as it
        // is, not replaced.
        File.WriteAllText(copy, "kept");
        Assert.Contains($">> file viewer opens {copy}", user.Tap("About").Screen);
        Assert.Equal("kept", File.ReadAllText(copy));
    }
}
