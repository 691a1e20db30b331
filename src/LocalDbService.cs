/*
 * Keeps a patient's medical records in one local SQLite file through sqlite-net's async
 * connection. The constructor opens the file in the app data folder and makes sure all nine tables
 * exist before it returns, so callers can use any method right after construction. Patients are
 * listed in full. Each of the eight other record types is listed per patient by its PatientID and
 * also has fetch-one, insert, update and delete. Every method uses the single shared connection
 * and adds no logic of its own, so each result is exactly what the library call returns.
 */
using Microsoft.Maui.Storage;
using myEMSInfo.Data;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;

namespace myEMSInfo
{
    /// <summary>
    /// Each instance opens its own connection and repeats table creation, so building this class
    /// twice gives two connections to the same file.
    /// </summary>
    public class LocalDbService
    {
        /// <summary>
        /// The file name is joined to the app data directory, so changing it points the app at a
        /// new, empty database instead of the stored records.
        /// </summary>
        const string DB_NAME = "MedicalInfo.db3";
        /// <summary>
        /// Set once in the constructor, so every method below works against the same database file.
        /// </summary>
        private readonly SQLiteAsyncConnection _connection;

        public LocalDbService()
        {
            // FileSystem.AppDataDirectory is the app's private data folder on each platform, so
            // the records persist between launches.
            _connection = new SQLiteAsyncConnection(Path.Combine(FileSystem.AppDataDirectory, DB_NAME));

            // Create the tables
            _connection.CreateTableAsync<Patient>().Wait();
            // Each Wait blocks the constructing thread until that table exists, so the tables are
            // created one by one in this order, and a failure surfaces here as an
            // AggregateException rather than on a later query.
            _connection.CreateTableAsync<Allergies>().Wait();
            // CreateTableAsync leaves an existing table and its rows in place, so running these
            // calls on every launch keeps stored data.
            _connection.CreateTableAsync<Medications>().Wait();
            _connection.CreateTableAsync<PastMedical>().Wait();
            _connection.CreateTableAsync<Personal>().Wait();
            _connection.CreateTableAsync<VaccineHistory>().Wait();
            _connection.CreateTableAsync<FamMedHistory>().Wait();
            _connection.CreateTableAsync<AdvanceDirectives>().Wait();
            // Once this last call returns, any later query can rely on all nine tables existing.
            _connection.CreateTableAsync<Notifications>().Wait();
        }

        /// <summary>
        /// Returns every patient, with no filter or ordering. An empty table gives an empty list,
        /// not null.
        /// </summary>
        public async Task<List<Patient>> GetPatients()
        {
            return await _connection.Table<Patient>().ToListAsync();
        }

        // GetById with Lambda
        public async Task<Patient> GetById(int id)
        {
            // FirstOrDefaultAsync yields null when no row has this Id, so callers must check the
            // result before using it.
            return await _connection.Table<Patient>().Where(x => x.Id == id).FirstOrDefaultAsync();
        }

        // CreatePatient with Normal Method
        public async Task Create(Patient patient)
        {
            // Adds a new row built from the object's current property values.
            await _connection.InsertAsync(patient);
        }

        // UpdatePatient with Normal Method
        public async Task Update(Patient patient)
        {
            // UpdateAsync matches the row by the type's primary key, so the object must carry the
            // Id of an existing row. If no row matches, nothing changes.
            await _connection.UpdateAsync(patient);
        }

        // DeletePatient with Task
        public async Task Delete(Patient patient)
        {
            // Deletes by primary key and touches only the Patient table. Rows in the other tables
            // that carry this patient's PatientID are not removed here.
            await _connection.DeleteAsync(patient);
        }

        // Allergies Methods
        // GetAllergies with Table
        public async Task<List<Allergies>> GetAllergies(int patientID)
        {
            // Filters on PatientID. For example, patientID 3 returns every Allergies row stored
            // with PatientID 3, or an empty list if there are none.
            return await _connection.Table<Allergies>().Where(p => p.PatientID == patientID).ToListAsync();
        }

        // GetById with Lambda
        public async Task<Allergies> GetAllergiesById(int id)
        {
            // Looks up the row's own Id, not PatientID, so the result can belong to any patient.
            // It is null when nothing matches.
            return await _connection.Table<Allergies>().Where(x => x.Id == id).FirstOrDefaultAsync();
        }

        public async Task CreateAllergies(Allergies allergies)
        {
            // Callers must set PatientID before inserting, because every per-patient query filters
            // on it.
            await _connection.InsertAsync(allergies);
        }

        public async Task UpdateAllergies(Allergies allergies)
        {
            // Uses the same primary-key matching as the patient Update above, so the Id must
            // already exist.
            await _connection.UpdateAsync(allergies);
        }

        public async Task DeleteAllergies(Allergies allergies)
        {
            // Removes only this allergy row. Other records of the patient stay.
            await _connection.DeleteAsync(allergies);
        }

        // Medications Methods
        public async Task<List<Medications>> GetMedications(int patientID)
        {
            // Returns the patient's medications, or an empty list when none are stored.
            return await _connection.Table<Medications>().Where(p => p.PatientID == patientID).ToListAsync();
        }

        // GetById with Lambda
        public async Task<Medications> GetMedicationsById(int id)
        {
            return await _connection.Table<Medications>().Where(x => x.Id == id).FirstOrDefaultAsync();
        }

        public async Task CreateMedications(Medications medications)
        {
            await _connection.InsertAsync(medications);
        }

        public async Task UpdateMedications(Medications medications)
        {
            await _connection.UpdateAsync(medications);
        }

        public async Task DeleteMedications(Medications medications)
        {
            await _connection.DeleteAsync(medications);
        }

        // PastMedical Methods
        public async Task<List<PastMedical>> GetPastMedical(int patientID)
        {
            // Returns the patient's past medical entries, filtered the same way as the allergies.
            return await _connection.Table<PastMedical>().Where(p => p.PatientID == patientID).ToListAsync();
        }

        // GetById with Lambda
        public async Task<PastMedical> GetPastMedicalById(int id)
        {
            return await _connection.Table<PastMedical>().Where(x => x.Id == id).FirstOrDefaultAsync();
        }

        public async Task CreatePastMedical(PastMedical pastMedical)
        {
            await _connection.InsertAsync(pastMedical);
        }

        public async Task UpdatePastMedical(PastMedical pastMedical)
        {
            await _connection.UpdateAsync(pastMedical);
        }

        public async Task DeletePastMedical(PastMedical pastMedical)
        {
            await _connection.DeleteAsync(pastMedical);
        }

        // Personal Methods
        public async Task<List<Personal>> GetPersonal(int patientID)
        {
            // Returns all Personal rows for the patient. GetPersonalByPatientId below takes only
            // the first of them.
            return await _connection.Table<Personal>().Where(p => p.PatientID == patientID).ToListAsync();
        }

        // GetById with Lambda
        public async Task<Personal> GetPersonalByPatientId(int patientID)
        {
            // Unlike the other single-row lookups, this filters on PatientID, not Id, and returns
            // the first matching Personal row. With several rows for one patient, no ordering here
            // fixes which one comes back. It is null when the patient has none.
            return await _connection.Table<Personal>().Where(p => p.PatientID == patientID).FirstOrDefaultAsync();
        }

        public async Task CreatePersonal(Personal personal)
        {
            await _connection.InsertAsync(personal);
        }

        public async Task UpdatePersonal(Personal personal)
        {
            // The row is matched by the Personal object's primary key, not by PatientID.
            await _connection.UpdateAsync(personal);
        }

        public async Task DeletePersonal(Personal personal)
        {
            await _connection.DeleteAsync(personal);
        }

        // VaccineHistory Methods
        public async Task<List<VaccineHistory>> GetVaccineHistory(int patientID)
        {
            // Returns the patient's vaccine entries, or an empty list when none are stored.
            return await _connection.Table<VaccineHistory>().Where(p => p.PatientID == patientID).ToListAsync();
        }

        // GetById with Lambda
        public async Task<VaccineHistory> GetVaccineHistoryById(int id)
        {
            return await _connection.Table<VaccineHistory>().Where(x => x.Id == id).FirstOrDefaultAsync();
        }

        public async Task CreateVaccineHistory(VaccineHistory vaccineHistory)
        {
            await _connection.InsertAsync(vaccineHistory);
        }

        public async Task UpdateVaccineHistory(VaccineHistory vaccineHistory)
        {
            await _connection.UpdateAsync(vaccineHistory);
        }

        public async Task DeleteVaccineHistory(VaccineHistory vaccineHistory)
        {
            await _connection.DeleteAsync(vaccineHistory);
        }

        // FamMedHistory Methods
        public async Task<List<FamMedHistory>> GetFamMedHistory(int patientID)
        {
            // Returns the patient's family history entries, filtered on PatientID like the lists
            // above.
            return await _connection.Table<FamMedHistory>().Where(p => p.PatientID == patientID).ToListAsync();
        }

        // GetById with Lambda
        public async Task<FamMedHistory> GetFamMedHistoryById(int id)
        {
            return await _connection.Table<FamMedHistory>().Where(x => x.Id == id).FirstOrDefaultAsync();
        }

        public async Task CreateFamMedHistory(FamMedHistory famMedHistory)
        {
            await _connection.InsertAsync(famMedHistory);
        }

        public async Task UpdateFamMedHistory(FamMedHistory famMedHistory)
        {
            await _connection.UpdateAsync(famMedHistory);
        }

        public async Task DeleteFamMedHistory(FamMedHistory famMedHistory)
        {
            await _connection.DeleteAsync(famMedHistory);
        }

        // AdvanceDirectives Methods
        public async Task<List<AdvanceDirectives>> GetAdvanceDirectives(int patientID)
        {
            // Returns the patient's advance directive rows. A patient can have more than one here.
            return await _connection.Table<AdvanceDirectives>().Where(p => p.PatientID == patientID).ToListAsync();
        }

        // GetById with Lambda
        public async Task<AdvanceDirectives> GetAdvanceDirectivesById(int id)
        {
            return await _connection.Table<AdvanceDirectives>().Where(x => x.Id == id).FirstOrDefaultAsync();
        }

        public async Task CreateAdvanceDirectives(AdvanceDirectives advanceDirectives)
        {
            await _connection.InsertAsync(advanceDirectives);
        }

        public async Task UpdateAdvanceDirectives(AdvanceDirectives advanceDirectives)
        {
            await _connection.UpdateAsync(advanceDirectives);
        }

        public async Task DeleteAdvanceDirectives(AdvanceDirectives advanceDirectives)
        {
            await _connection.DeleteAsync(advanceDirectives);
        }

        // Notifications Methods
        public async Task<List<Notifications>> GetNotifications(int patientID)
        {
            // Returns the patient's notification rows, or an empty list when none are stored.
            return await _connection.Table<Notifications>().Where(p => p.PatientID == patientID).ToListAsync();
        }

        // GetById with Lambda
        public async Task<Notifications> GetNotificationsById(int id)
        {
            // Returns null when no notification has this Id.
            return await _connection.Table<Notifications>().Where(x => x.Id == id).FirstOrDefaultAsync();
        }

        public async Task CreateNotifications(Notifications notifications)
        {
            await _connection.InsertAsync(notifications);
        }

        public async Task UpdateNotifications(Notifications notifications)
        {
            await _connection.UpdateAsync(notifications);
        }

        public async Task DeleteNotifications(Notifications notifications)
        {
            // Deletes by primary key, so the object must carry the Id of the stored row.
            await _connection.DeleteAsync(notifications);
        }
    }
}
