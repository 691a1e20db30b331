/*
 * Maps patient records onto SQLite tables through sqlite-net attributes, with one class per table.
 * Patient holds only a generated key and a name, while every other class carries an int PatientID
 * column beside its own generated Id, and that value is what ties a row to a patient. The Table
 * and Column strings fix the stored names, so renaming a C# property leaves the database column
 * unchanged, but editing one of those strings points the class at a different table or column.
 */
using SQLite;

namespace myEMSInfo.Data
{
    /// <summary>
    /// The mapping declares no foreign key or index between this Id and the PatientID columns
    /// below; the link between the tables rests only on the values stored.
    /// </summary>
    [Table("Patient")]
    public class Patient
    {
        /// <summary>
        /// With AutoIncrement on the primary key, SQLite assigns Id on insert and sqlite-net writes
        /// the new value back into this property, so a new object is saved with Id left unset.
        /// </summary>
        [PrimaryKey, AutoIncrement, Column(name: "Id")]
        public int Id { get; set; }
        [Column(name: "PatientName")]
        public string PatientName { get; set; }
    }
    /// <summary>
    /// The value-type fields here are nullable, so a blank date, age, weight or height is stored as
    /// null rather than as 0 or DateTime.MinValue.
    /// </summary>
    [Table("Personal")]
    public class Personal
    {
        [PrimaryKey, AutoIncrement, Column(name: "Id")]
        public int Id { get; set; }
        /// <summary>
        /// This is a plain int with no unique or index attribute, so the mapping alone allows more
        /// than one Personal row per PatientID.
        /// </summary>
        [Column(name: "PatientID")]
        public int PatientID { get; set; }
        [Column(name: "Lastname")]
        public string Lastname { get; set; }
        [Column(name: "Firstname")]
        public string Firstname { get; set; }
        [Column(name: "Middlename")]
        public string Middlename { get; set; }
        [Column(name: "DateOfBirth")]
        public DateTime? DateOfBirth { get; set; }
        [Column(name: "Address")]
        public string Address {  get; set; }
        [Column(name: "City")]
        public string City { get; set; }
        [Column(name: "State")]
        public string State { get; set; }
        [Column(name: "Zip")]
        public string Zip {  get; set; }
        [Column(name: "EmergencyContact")]
        public string EmergencyContact { get; set; }
        [Column(name: "EmergencyNumber")]
        public string EmergencyNumber { get; set; }
        [Column(name: "Hospital")]
        public string Hospital { get; set; }
        [Column(name: "Doctor")]
        public string Doctor { get; set; }
        /// <summary>
        /// Age is a column of its own; nothing in this class derives it from DateOfBirth, so
        /// keeping the two in step is left to whatever code writes them.
        /// </summary>
        [Column(name: "Age")]
        public int? Age { get; set; }
        [Column(name: "BloodType")]
        public string BloodType { get; set; }
        [Column(name: "Weight")]
        public decimal? Weight { get; set;}
        [Column(name: "LastWeighed")]
        public DateTime? LastWeighed { get; set; }
        [Column(name: "Height")]
        public decimal? Height { get; set; }
        [Column(name: "Guardian")]
        public string Guardian { get; set; }
        [Column(name: "GuardianNumber")]
        public string GuardianNumber { get; set; }

    }
    /// <summary>
    /// This table and the ones after it allow any number of rows per PatientID, each row being one
    /// entry in that patient's list.
    /// </summary>
    [Table("FamMedHistory")]
    public class FamMedHistory
    {
        [PrimaryKey, AutoIncrement, Column(name: "Id")]
        public int Id { get; set; }
        [Column(name: "PatientID")]
        public int PatientID { get; set; }
        [Column(name: "MajorCondition")]
        public string MajorCondition { get; set; }
        /// <summary>
        /// AgeDiagnosis and AgeDeath are nullable, so an unknown or not-applicable age is stored as
        /// null instead of 0.
        /// </summary>
        [Column(name: "AgeDiagnosis")]
        public int? AgeDiagnosis { get; set; }
        [Column(name: "AgeDeath")]
        public int? AgeDeath { get; set; }
        [Column(name: "CauseDeath")]
        public string CauseDeath { get; set; }
        [Column(name: "FamilyStructure")]
        public string FamilyStructure { get; set; }
    }
    [Table(name: "Notifications")]
    public class Notifications
    {
        [PrimaryKey, AutoIncrement, Column(name: "Id")]
        public int Id { get; set; }
        [Column(name: "PatientID")]
        public int PatientID { get; set; }
        [Column(name: "Person")]
        public string Person { get; set; }
        [Column(name: "Relationship")]
        public string Relationship { get; set; }
        [Column(name: "PhoneNumber")]
        public string PhoneNumber { get; set; }
    }
    [Table(name: "Allergies")]
    public class Allergies
    {
        [PrimaryKey, AutoIncrement, Column(name: "Id")]
        public int Id { get; set; }
        [Column(name: "PatientID")]
        public int PatientID { get; set; }
        [Column(name: "AllergyName")]
        public string AllergyName { get; set; }
        [Column(name: "AllergyType")]
        public string AllergyType { get; set; }
    }
    [Table(name: "Medications")]
    public class Medications
    {
        [PrimaryKey, AutoIncrement, Column(name: "Id")]
        public int Id { get; set; }
        [Column(name: "PatientID")]
        public int PatientID { get; set; }
        [Column(name: "MedicationName")]
        public string MedicationName { get; set; }
        [Column(name: "Dose")]
        public string Dose { get; set; }
        [Column(name: "Frequency")]
        public string Frequency { get; set; }
    }
    [Table(name: "PastMedical")]
    public class PastMedical
    {
        [PrimaryKey, AutoIncrement, Column(name: "Id")]
        public int Id { get; set; }
        [Column(name: "PatientID")]
        public int PatientID { get; set; }
        [Column(name: "ProcedureIllness")]
        public string ProcedureIllness { get; set; }
        [Column(name: "ProIllTimeframe")]
        public string ProIllTimeframe { get; set; }
        [Column(name: "CurrentStatus")]
        public string CurrentStatus { get; set; }
    }
    [Table(name: "VaccineHistory")]
    public class VaccineHistory
    {
        [PrimaryKey, AutoIncrement, Column(name: "Id")]
        public int Id { get; set; }
        [Column(name: "PatientID")]
        public int PatientID { get; set; }
        [Column(name: "VaccineName")]
        public string VaccineName { get; set; }
        /// <summary>
        /// Year and month are separate strings rather than a date, so a year with no month fits,
        /// but ordering by them is textual: "9" sorts after "10".
        /// </summary>
        [Column(name: "YearAdministered")]
        public string YearAdministered { get; set; }
        [Column(name: "MonthAdministered")]
        public string MonthAdministered { get; set; }
        [Column(name: "ProviderClinic")]
        public string ProviderClinic { get; set; }
        [Column(name: "VaccineManufacturer")]
        public string VaccineManufacturer { get; set; }
    }
    [Table(name: "AdvanceDirectives")]
    public class AdvanceDirectives
    {
        [PrimaryKey, AutoIncrement, Column(name: "Id")]
        public int Id { get; set; }
        [Column(name: "PatientID")]
        public int PatientID { get; set; }
        [Column(name: "ADType")]
        public string ADType { get; set; }
        [Column(name: "ADCustodian")]
        public string ADCustodian { get; set; }
        /// <summary>
        /// ADSignedDate is the only date-typed field here; the other directive fields are free
        /// text.
        /// </summary>
        [Column(name: "ADSignedDate")]
        public DateTime? ADSignedDate { get; set; }
        [Column(name: "ADLocation")]
        public string ADLocation { get; set; }
        [Column(name: "ADCustodianInfo")]
        public string ADCustodianInfo { get; set; }

    }
}
