/*
 * Keeps hourly snapshots of call-center and agent statistics, plus single call records, in a local
 * SQLite file and returns them as JSON. Table columns come from reflection over the public fields
 * of VelsaDex, DorlaVexAgent and ACDCall, and DorlaVexAgent's public properties, filtered and
 * typed by GetSQLType, so a new member of a mapped type gets a column. SetupDatabase must run
 * first: it sets the shared static connection string and logger, then creates the tables or adds
 * missing columns. Save methods insert time-stamped rows, read methods fetch one hour's row and
 * can subtract the previous hour's, and DeleteOldData prunes by age.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Data;
using System.Linq;
using System.Diagnostics;
using System.Xml.Serialization;
using System.IO;
using System.Windows.Forms;
using System.Data.SQLite;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Reflection;
using System.Globalization;
using UCClient;

namespace VelsaDex
{
    /// <summary>
    /// Holds only static members. Every method opens and disposes its own connection, so calls
    /// share no open connection or transaction.
    /// </summary>
    class Database
    {

        #region "Generic SQL"

        /// <summary>
        /// Set by SetupDatabase to WallboardData.sqlite inside the directory it is given.
        /// </summary>
        private static string _DBFile = "";
        /// <summary>
        /// Every query method opens its connection with this. It is only filled in by
        /// SetupDatabase, so that call has to come before any save or read.
        /// </summary>
        private static string _ConnectionString = "";
        /// <summary>
        /// Created with blank name and directory; SetupDatabase sets both before it logs anything.
        /// </summary>
        private static NamedLogger _DBLogger = new NamedLogger("", "");
        /// <summary>
        /// Hour of day, 0 to 23, read from the clock when the type is initialised.
        /// </summary>
        public static int LastHourSaved = DateTime.Now.Hour;
        /// <summary>
        /// Maps a member type to the column type used in every table: int to INT, decimal to REAL,
        /// and string, DateTime and CallState to TEXT. Any other type gives an empty string, which
        /// every caller treats as skip this member, so such members get no column, no insert value
        /// and no blank JSON key. The checks are separate ifs, but at most one can match.
        /// </summary>
        static private string GetSQLType(Type FieldType)
        {
            string retVal = "";
            if (FieldType == typeof(int)) { retVal = "INT"; }
            if (FieldType == typeof(decimal)) { retVal = "REAL"; }
            if (FieldType == typeof(string)) { retVal = "TEXT"; }
            if (FieldType == typeof(DateTime)) { retVal = "TEXT"; }
            if (FieldType == typeof(CallState)) { retVal = "TEXT"; }
            return retVal;
        }
        /// <summary>
        /// Points the logger at Path. It then either builds a new database with its three tables or
        /// brings an existing one up to date by adding a column for each mapped member that lacks
        /// one. Columns are only added, never dropped or retyped. Any exception is logged and
        /// swallowed, so the caller gets no sign of failure and later queries fail instead.
        /// </summary>
        public static void SetupDatabase(string Path)
        {
            _DBLogger.LoggingDirectory = Path;
            _DBLogger.LogName = "Database";

            try
            {
                // The file always sits directly inside Path under a fixed name, and the connection
                // string built from it is the one every other method uses.
                _DBFile = Path + "\\WallboardData.sqlite";
                _ConnectionString = string.Format("Data Source={0};Version=3;", _DBFile);

                if (System.IO.File.Exists(_DBFile) == false)
                {

                    _DBLogger.Log("Database does not exist - creating new " + _DBFile);
                    // CreateFile makes an empty file; the tables are created on the connection
                    // opened next.
                    SQLiteConnection.CreateFile(_DBFile);

                    using (SQLiteConnection con = new SQLiteConnection(_ConnectionString))
                    {
                        con.Open();

                        // Columns are an autoincrement Id, then the DateTime stamp that
                        // SaveCallCenters writes, then one column per mapped VelsaDex field. Each
                        // column is followed by a comma, and TrimEnd removes the last one.
                        string sql = "CREATE TABLE call_center_stats (";
                        sql += "Id INTEGER PRIMARY KEY AUTOINCREMENT, ";
                        sql += "DateTime TEXT, ";

                        foreach (var field in typeof(VelsaDex).GetFields())
                        {
                            string sqltype = GetSQLType(field.FieldType);
                            if (sqltype != "") sql += string.Format("{0} {1},", field.Name, sqltype);
                        }
                        // For fields A of type int and B of type string, the text here becomes
                        // CREATE TABLE call_center_stats (Id INTEGER PRIMARY KEY AUTOINCREMENT,
                        // DateTime TEXT, A INT,B TEXT) once the closing bracket is added.
                        sql = sql.TrimEnd(',');
                        sql += ")";
                        
                        SQLiteCommand command = new SQLiteCommand(sql, con);
                        command.ExecuteNonQuery();

                        _DBLogger.Log("Created call_center_stats table");

                        sql = "CREATE TABLE agent_stats (";
                        sql += "Id INTEGER PRIMARY KEY AUTOINCREMENT, ";
                        sql += "DateTime TEXT, ";

                        foreach (var field in typeof(DorlaVexAgent).GetFields())
                        {
                            string sqltype = GetSQLType(field.FieldType);
                            if (sqltype != "") sql += string.Format("{0} {1},", field.Name, sqltype);
                        }

                        //extended properties
                        foreach (var prop in typeof(DorlaVexAgent).GetProperties())
                        {
                            string sqltype = GetSQLType(prop.PropertyType);
                            if (sqltype != "") sql += string.Format("{0} {1},", prop.Name, sqltype);
                        }

                        // ACDCallsEachQueue is not a member of DorlaVexAgent; SaveAgents builds
                        // it from AgentCallCenterDetails.
                        sql += "ACDCallsEachQueue TEXT,";
                        sql = sql.TrimEnd(',');
                        sql += ")";

                        command = new SQLiteCommand(sql, con);
                        command.ExecuteNonQuery();

                        _DBLogger.Log("Created agent_stats table");


                        // acd_calls has no DateTime stamp column; GetCalls and DeleteOldData
                        // filter it on dtAdded instead. CallCenterId is appended after the
                        // reflected fields and filled by WriteACDCall from its argument.
                        sql = "CREATE TABLE acd_calls (";
                        sql += "Id INTEGER PRIMARY KEY AUTOINCREMENT, ";

                        foreach (var field in typeof(ACDCall).GetFields())
                        {
                            string sqltype = GetSQLType(field.FieldType);
                            if (sqltype != "") sql += string.Format("{0} {1},", field.Name, sqltype);
                        }
                        sql += "CallCenterId TEXT,";
                        sql = sql.TrimEnd(',');
                        sql += ")";

                        command = new SQLiteCommand(sql, con);
                        command.ExecuteNonQuery();

                        _DBLogger.Log("Created acd_calls table");

                        con.Close();
                    }
                }
                else
                {
                    //check schema is the same - handy if we want to add fields
                    _DBLogger.Log("Database exists - checking schema");

                    using (SQLiteConnection con = new SQLiteConnection(_ConnectionString))
                    {
                        con.Open();

                        string sql = "PRAGMA table_info ('call_center_stats');";
                        SQLiteCommand command = new SQLiteCommand(sql, con);
                        SQLiteDataAdapter da = new SQLiteDataAdapter(command);
                        DataTable dt = new DataTable();
                        da.Fill(dt);

                        List<string> Columns = new List<string>();
                        
                        foreach(DataRow dr in dt.Rows)
                        {
                            string col_name = Convert.ToString(dr["name"]);
                            Columns.Add(col_name);

                        }

                        foreach (var field in typeof(VelsaDex).GetFields())
                        {
                            if (Columns.Contains(field.Name) == false)
                            {
                                //add new column
                                string sqltype = GetSQLType(field.FieldType);
                                if (sqltype != "") 
                                {
                                    _DBLogger.Log("Adding " + field.Name + " to call_center_stats");
                                    sql = string.Format("ALTER TABLE call_center_stats ADD COLUMN {0} {1}", 
                                                            field.Name, sqltype);
                                    command = new SQLiteCommand(sql, con);
                                    command.ExecuteNonQuery();

                                }
                            }
                        }


                        sql = "PRAGMA table_info ('agent_stats');";
                        command = new SQLiteCommand(sql, con);
                        da = new SQLiteDataAdapter(command);
                        dt = new DataTable();
                        da.Fill(dt);

                        List<string> AgentColumns = new List<string>();

                        foreach (DataRow dr in dt.Rows)
                        {
                            string col_name = Convert.ToString(dr["name"]);
                            AgentColumns.Add(col_name);
                        }

                        foreach (var field in typeof(DorlaVexAgent).GetFields())
                        {
                            if (AgentColumns.Contains(field.Name) == false)
                            {
                                //add new column
                                string sqltype = GetSQLType(field.FieldType);
                                if (sqltype != "")
                                {
                                    _DBLogger.Log("Adding " + field.Name + " to agent_stats");
                                    sql = string.Format("ALTER TABLE agent_stats ADD COLUMN {0} {1}",
                                                            field.Name, sqltype);
                                    command = new SQLiteCommand(sql, con);
                                    command.ExecuteNonQuery();

                                }
                            }
                        }


                        foreach (var prop in typeof(DorlaVexAgent).GetProperties())
                        {
                            if (AgentColumns.Contains(prop.Name) == false)
                            {
                                //add new column
                                string sqltype = GetSQLType(prop.PropertyType);
                                if (sqltype != "")
                                {
                                    _DBLogger.Log("Adding " + prop.Name + " to agent_stats");
                                    sql = string.Format("ALTER TABLE agent_stats ADD COLUMN {0} {1}", 
                                                            prop.Name, sqltype);
                                    command = new SQLiteCommand(sql, con);
                                    command.ExecuteNonQuery();

                                }
                            }
                        }


                        sql = "PRAGMA table_info ('acd_calls');";
                        command = new SQLiteCommand(sql, con);
                        da = new SQLiteDataAdapter(command);
                        dt = new DataTable();
                        da.Fill(dt);

                        List<string> AcdColumns = new List<string>();

                        foreach (DataRow dr in dt.Rows)
                        {
                            string col_name = Convert.ToString(dr["name"]);
                            AcdColumns.Add(col_name);
                        }

                        foreach (var field in typeof(ACDCall).GetFields())
                        {
                            if (AcdColumns.Contains(field.Name) == false)
                            {
                                //add new column
                                string sqltype = GetSQLType(field.FieldType);
                                if (sqltype != "")
                                {
                                    _DBLogger.Log("Adding " + field.Name + " to acd_calls");
                                    sql = string.Format("ALTER TABLE acd_calls ADD COLUMN {0} {1}",
                                                            field.Name, sqltype);
                                    command = new SQLiteCommand(sql, con);
                                    command.ExecuteNonQuery();

                                }
                            }
                        }

                        //add CallCenterId manually
                        string colname = "CallCenterId";
                        // CallCenterId comes from WriteACDCall's argument rather than from a
                        // reflected member, so the loop above never adds it and it is checked on
                        // its own.
                        if (AcdColumns.Contains(colname) == false)
                        {
                            _DBLogger.Log("Adding " + colname + " to acd_calls");
                            sql = string.Format("ALTER TABLE acd_calls ADD COLUMN {0} {1}",
                                                    colname, "TEXT");
                            command = new SQLiteCommand(sql, con);
                            command.ExecuteNonQuery();


                        }
                        con.Close();
                    }
                }

            }
            catch (Exception ex)
            {
                // Only the message is logged, and the method returns normally.
                _DBLogger.Log("Failed to create database " + ex.Message);
            }
        }

        /// <summary>
        /// Replays a prepared SQL script so that demo rows appear dated today. Each line containing
        /// the fixed source date runs only if its time of day lies after lastGenerateTime and
        /// before now, so calling again with the time of the last call adds only the rows that
        /// became due in between. Lines without the source date are skipped. Returns false after
        /// logging on any exception; statements already run stay in the database because there is
        /// no transaction.
        /// </summary>
        public static bool GenerateDemoDataToday(DateTime lastGenerateTime, ProgressBar progressBar)
        {
            try
            {
                _DBLogger.Log("GenerateDemoDataToday");
                using (SQLiteConnection con = new SQLiteConnection(_ConnectionString))
                {
                    con.Open();
                    // DB pregenerated with date 2019-08-20
                    string sourceDate = "2019-08-20";
                    string SQLFile = "demo_data-no-calls.sql";
                    // The script path is relative, so it is resolved against the process's current
                    // directory. Each line is run as one statement.
                    var lines = System.IO.File.ReadAllLines(SQLFile);

                    List<string> SQLList = new List<string>(lines);
                    // Now is read once, so the upper bound does not move while the lines run.
                    DateTime LimitDT = DateTime.Now;
                    if(progressBar!=null)
                    {
                        progressBar.Maximum = SQLList.Count;
                        progressBar.Value = 0;
                    }
                        
                    foreach (string insert in SQLList)
                    {
                        int idx = insert.IndexOf(sourceDate);

                        if(idx != -1)
                        {
                            //08:00:50
                            string timesource = insert.Substring(idx+11, 8);
                            // A time-only string parses to today's date at that time, which is why
                            // it can be compared with lastGenerateTime and LimitDT directly.
                            DateTime sqlTime = Convert.ToDateTime(timesource);

                            if (sqlTime > lastGenerateTime && sqlTime <LimitDT)
                            {
                                // Every occurrence of the source date on the line becomes today's
                                // date in yyyy-MM-dd form.
                                string updatedSQL = insert.Replace(sourceDate, DateTime.Now.ToString("yyyy-MM-dd"));
                                SQLiteCommand command = new SQLiteCommand(updatedSQL, con);
                                command.ExecuteNonQuery();
                            }
                            

                        }
                        // The bar moves once per line, whether it ran or not, so it reaches
                        // Maximum at the end. DoEvents lets the form repaint, and touching the
                        // control means this has to run on the UI thread.
                        if(progressBar!=null)
                        {
                            progressBar.Value++;
                            Application.DoEvents();
                        }
                    }
                    
                }
            }
            catch (Exception ex)
            {
                _DBLogger.Log("Failed to create demo data " + ex.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Builds a JSON object with one key per saved VelsaDex field, set to 0, 0.0 or
        /// "" by column type. DateTime and CallState fields get "" because they map to TEXT. It has
        /// no Id or DateTime keys.
        /// </summary>
        public static JObject GetBlankCallCenter()
        {
            JObject retVal = new JObject();
            foreach (var field in typeof(VelsaDex).GetFields())
            {
                string sqltype = GetSQLType(field.FieldType);
                if (sqltype != "")
                {
                    // No default case is needed, because GetSQLType returns only these three
                    // non-empty values.
                    switch (sqltype)
                    {
                        case "INT":
                            retVal[field.Name] = 0;
                            break;
                        case "REAL":
                            retVal[field.Name] = 0.0;
                            break;
                        case "TEXT":
                            retVal[field.Name] = "";
                            break;
                    }

                }
            }
            return retVal;
        }
        /// <summary>
        /// Inserts one call_center_stats row per item, all stamped with the same TimeStamp, over
        /// one connection. The column list and the value list come from two separate passes over
        /// the fields with the same GetSQLType filter, so the nth value lands in the nth column; a
        /// change to one loop must be matched in the other. On an exception it logs the last SQL
        /// built and the debug trace and returns false, and rows inserted before the failure
        /// remain.
        /// </summary>
        public static bool SaveCallCenters(List<VelsaDex> _CallCenters, DateTime TimeStamp)
        {
            string sql = "";
            // debug is not reset per call center, so a failure log lists the numbered columns and
            // values of every row built up to that point.
            string debug = "";
            try
            {
                _DBLogger.Log("SaveCallCenters");
                using (SQLiteConnection con = new SQLiteConnection(_ConnectionString))
                {
                    con.Open();

                    foreach (var callCenter in _CallCenters)
                    {
                        sql = "INSERT INTO call_center_stats (";
                        int debug_count = 0;
                        sql += "DateTime,";
                        foreach (var field in typeof(VelsaDex).GetFields())
                        {
                            string sqltype = GetSQLType(field.FieldType);
                            if (sqltype != "")
                            {
                                sql += field.Name + ",";
                                debug += debug_count.ToString() + " " + field.Name + Environment.NewLine;
                                debug_count++;
                            }


                        }
                        sql = sql.TrimEnd(',');
                        sql += ") VALUES (";
                        debug_count = 0;
                        // The stamp is written in the sortable s form, yyyy-MM-ddTHH:mm:ss.
                        // GetCallCenter's strftime hour match and DeleteOldData's text comparison
                        // both rely on that form.
                        sql += string.Format("'{0}',", TimeStamp.ToString("s",
                            System.Globalization.CultureInfo.InvariantCulture));

                        foreach (var field in typeof(VelsaDex).GetFields())
                        {
                            string sqltype = GetSQLType(field.FieldType);
                            if (sqltype != "")
                            {

                                if (sqltype == "TEXT")
                                {
                                    // Single quotes are doubled so the value stays one SQL string
                                    // literal; for example, it's becomes 'it''s'. A null TEXT
                                    // field throws here, and the whole call returns false.
                                    sql += string.Format("'{0}',", field.GetValue(callCenter).ToString().Replace("'", "''"));
                                    debug += debug_count.ToString() + " " + field.Name + "  = " + field.GetValue(callCenter).ToString().Replace("'", "''") + Environment.NewLine;
                                    debug_count++;
                                }
                                else if (sqltype == "REAL")
                                {
                                    // Invariant culture keeps a dot as the decimal separator, so a
                                    // comma can't split the value into two SQL values. 0.## keeps
                                    // at most two decimals: 3.456 becomes 3.46 and 2.0 becomes 2.
                                    sql += string.Format(CultureInfo.InvariantCulture, "{0:0.##},", field.GetValue(callCenter));
                                    debug += debug_count.ToString() + " " + field.Name + "  = " + field.GetValue(callCenter)?.ToString() + Environment.NewLine;
                                    debug_count++;
                                }
                                else
                                {
                                    // INT values go in unquoted, as their plain ToString text.
                                    sql += string.Format("{0},", field.GetValue(callCenter));
                                    debug += debug_count.ToString() + " " + field.Name + "  = " + field.GetValue(callCenter)?.ToString() + Environment.NewLine;
                                    debug_count++;
                                }
                                    
                            }
                        }


                        sql = sql.TrimEnd(',');
                        sql += ")";

                        using (SQLiteCommand command = new SQLiteCommand(sql, con))
                        {
                            command.ExecuteNonQuery();
                        }

                    }



                    con.Close();
                }
                return true;
            }
            catch (Exception ex)
            {
                _DBLogger.Log("Failed to save call centers " + ex.Message);
                _DBLogger.Log("SaveCallCenters sql: " + sql);
                _DBLogger.Log("SaveCallCenters debug: " + debug);
                return false;
            }
        }
        /// <summary>
        /// Follows the same pattern as SaveCallCenters for agent_stats. Columns are named in the
        /// order DateTime, mapped fields, mapped properties, then ACDCallsEachQueue, and the values
        /// are appended in exactly that order. On failure it logs the failing SQL and returns
        /// false, and earlier rows stay.
        /// </summary>
        public static bool SaveAgents(List<DorlaVexAgent> _Agents, DateTime TimeStamp)
        {
            string sql = "";
            try
            {
                _DBLogger.Log("SaveAgents");
                using (SQLiteConnection con = new SQLiteConnection(_ConnectionString))
                {
                    con.Open();

                    foreach (var agent in _Agents)
                    {
                        sql = "INSERT INTO agent_stats (";


                        sql += "DateTime,";
                        foreach (var field in typeof(DorlaVexAgent).GetFields())
                        {
                            string sqltype = GetSQLType(field.FieldType);
                            if (sqltype != "") sql += field.Name + ",";
                        }

                        //extended properties
                        foreach (var prop in typeof(DorlaVexAgent).GetProperties())
                        {
                            string sqltype = GetSQLType(prop.PropertyType);
                            if (sqltype != "") sql += prop.Name + ",";
                        }

                        sql += "ACDCallsEachQueue,";

                        sql = sql.TrimEnd(',');
                        sql += ") VALUES (";


                        sql += string.Format("'{0}',", TimeStamp.ToString("s",
                            System.Globalization.CultureInfo.InvariantCulture));
                        foreach (var field in typeof(DorlaVexAgent).GetFields())
                        {
                            string sqltype = GetSQLType(field.FieldType);
                            if (sqltype != "")
                            {
                                // DateTime and CallState members map to TEXT, so they are stored
                                // as their ToString text in quotes.
                                if (sqltype == "TEXT") sql += string.Format("'{0}',", field.GetValue(agent).ToString().Replace("'", "''"));
                                else sql += string.Format("{0},", field.GetValue(agent));
                            }
                        }
                        foreach (var prop in typeof(DorlaVexAgent).GetProperties())
                        {
                            string sqltype = GetSQLType(prop.PropertyType);
                            if (sqltype != "")
                            {

                                if (sqltype == "TEXT")
                                {
                                    sql += string.Format("'{0}',", prop.GetValue(agent).ToString().Replace("'", "''"));
                                }
                                else if (sqltype == "REAL")
                                {
                                    // Invariant culture and 0.## give the same dot-separated,
                                    // two-decimal text as in SaveCallCenters.
                                    sql += string.Format(CultureInfo.InvariantCulture, "{0:0.##},", prop.GetValue(agent));
                                }
                                else
                                {
                                    sql += string.Format("{0},", prop.GetValue(agent));
                                }
                            }
                        }

                        // Flattens the per-queue counts into id=count pairs. Two details with IDs
                        // 10 and 20 and 3 and 5 calls give 10=3,20=5, and an agent with no details
                        // gets an empty string.
                        string ACDCallsEachQueue = "";
                        foreach (var cc in agent.AgentCallCenterDetails)
                        {
                            ACDCallsEachQueue += string.Format("{0}={1},", cc.CallCenterID, cc.ACDCalls);
                        }
                        ACDCallsEachQueue = ACDCallsEachQueue.TrimEnd(',');
                        sql += string.Format("'{0}',",ACDCallsEachQueue);

                        // TrimEnd strips only the comma after the last value, because the quoted
                        // text before it ends in a quote.
                        sql = sql.TrimEnd(',');
                        sql += ")";

                        using (SQLiteCommand command = new SQLiteCommand(sql, con))
                        {
                            command.ExecuteNonQuery();
                        }

                    }
                    con.Close();
                }
                return true;
            }
            catch (Exception ex)
            {
                _DBLogger.Log("Failed to save agents " + ex.Message);
                _DBLogger.Log("SaveAgents sql: " + sql);
                return false;
            }
        }

        /// <summary>
        /// Inserts one acd_calls row from the mapped fields of aCall plus CallCenterId, on its own
        /// connection. Returns true on success; on failure it logs the message and the SQL and
        /// returns false.
        /// </summary>
        public static bool WriteACDCall(ACDCall aCall, string CallCenterId)
        {
            string sql = "";
            try
            {

                using (SQLiteConnection con = new SQLiteConnection(_ConnectionString))
                {
                    con.Open();

                    sql = "INSERT INTO acd_calls (";


                    foreach (var field in typeof(ACDCall).GetFields())
                    {
                        string sqltype = GetSQLType(field.FieldType);
                        if (sqltype != "") sql += field.Name + ",";
                    }
                    sql += "CallCenterId,";
                    sql = sql.TrimEnd(',');
                    sql += ") VALUES (";

                    foreach (var field in typeof(ACDCall).GetFields())
                    {
                        string sqltype = GetSQLType(field.FieldType);
                        if (sqltype != "")
                        {
                            if (sqltype == "TEXT")
                            {
                                // A null TEXT member is stored as an empty string instead of
                                // failing.
                                if (field.GetValue(aCall) != null)
                                {
                                    // DateTime fields use the sortable s form. GetCalls and
                                    // DeleteOldData compare dtAdded as text against bounds in that
                                    // same form, which keeps their comparisons in time order.
                                    if (field.FieldType == typeof(DateTime))
                                        sql += string.Format("'{0}',", Convert.ToDateTime(field.GetValue(aCall)).ToString("s",
                                                            System.Globalization.CultureInfo.InvariantCulture));
                                    else
                                        sql += string.Format("'{0}',", field.GetValue(aCall).ToString().Replace("'", "''"));
                                }
                                else
                                {
                                    sql += string.Format("'{0}',", "");
                                }

                            }
                            else sql += string.Format("{0},", field.GetValue(aCall));
                        }
                    }

                    // Only CallCenterId is bound as a parameter, and a null argument is stored as
                    // an empty string.
                    sql += "@CallCenterId,";
                    sql = sql.TrimEnd(',');

                    sql += ")";

                    SQLiteCommand command = new SQLiteCommand(sql, con);
                    command.Parameters.AddWithValue("@CallCenterId", CallCenterId ?? "");
                    command.ExecuteNonQuery();

                }

                return true;
            }
            catch (Exception ex)
            {
                _DBLogger.Log("Failed to write call " + ex.Message);
                _DBLogger.Log("WriteACDCall sql: " + sql);
                return false;
            }
        }
        /// <summary>
        /// Returns the call_center_stats row for CallCenterId whose stamp falls in the same hour as
        /// atDateTime, as a JSON object keyed by column name, or an empty object if there is none.
        /// Both sides are cut to yyyy-MM-ddTHH: a stored stamp at 10:42:07 gives ...T10, which
        /// matches any atDateTime from 10:00 to 10:59 on that day. Errors are logged and rethrown.
        /// </summary>
        public static JObject GetCallCenter(string CallCenterId, DateTime atDateTime)
        {
            JObject retVal = new JObject();
            try
            {
                using (SQLiteConnection con = new SQLiteConnection(_ConnectionString))
                {
                    con.Open();

                    // With limit 1 and no ORDER BY, if several rows share the hour, SQLite decides
                    // which one comes back.
                    string sql = string.Format("SELECT * FROM call_center_stats where strftime('%Y-%m-%dT%H', DateTime) = '{0}' and CallCenterID = @CallCenterId limit 1",
                                                atDateTime.ToString("yyyy-MM-ddTHH"));

                    using (SQLiteCommand command = new SQLiteCommand(sql, con))
                    {
                        command.Parameters.AddWithValue("@CallCenterId", CallCenterId ?? "");
                        using (SQLiteDataReader reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                for (int i = 0; i < reader.FieldCount; i++)
                                {

                                    var fieldName = reader.GetName(i);
                                    retVal.Add(new JProperty(fieldName, reader.GetValue(i)));

                                }
                            }
                        }
                    }
                    con.Close();
                }
            }
            catch (Exception ex)
            {
                _DBLogger.Log("GetCallCenter " + CallCenterId + " " + atDateTime.ToString() + " Failed :" + ex.Message);
                throw ex;
            }
            return retVal;
        }

        /// <summary>
        /// Turns the snapshot for atDateTime's hour into that hour's own figures by subtracting the
        /// previous hour's snapshot from each listed counter; other columns stay as stored. At hour
        /// 0 the snapshot is returned unchanged, without looking back to the previous day. If
        /// either snapshot is missing, the current one, possibly empty, is returned as is.
        /// </summary>
        public static JObject GetCallCenterDifference(string CallCenterId, DateTime atDateTime)
        {
            JObject retVal = new JObject();
            try
            {
                if(atDateTime.Hour == 0)
                {
                    return GetCallCenter(CallCenterId, atDateTime);
                }
                

                retVal = GetCallCenter(CallCenterId, atDateTime);
                JObject lastHour = GetCallCenter(CallCenterId, atDateTime.AddHours(-1));


                if (retVal.HasValues && lastHour.HasValues)
                {
                    // Each listed name must exist as a column in both rows. Casting a missing key
                    // to int throws, and the exception is logged and rethrown.
                    GetIntDifference(retVal, lastHour, "AbandonedCalls");
                    GetIntDifference(retVal, lastHour, "TotalAbandonedWait");

                    GetIntDifference(retVal, lastHour, "AnsweredCalls");
                    GetIntDifference(retVal, lastHour, "AnsweredCalls_Released");
                    GetIntDifference(retVal, lastHour, "TotalAnsweredWait");

                    GetIntDifference(retVal, lastHour, "TotalCalls");

                    GetIntDifference(retVal, lastHour, "AnsweredCallsWithinXSec");
                    GetIntDifference(retVal, lastHour, "TotalHandlingTime_Calc");
                    GetIntDifference(retVal, lastHour, "OverflowedCalls");
                    GetIntDifference(retVal, lastHour, "TotalOverflowedWait");
            }

            }
            catch (Exception ex)
            {
                _DBLogger.Log("GetCallCenterDifference " + CallCenterId + " " + atDateTime.ToString() + " Failed :" + ex.Message);
                throw ex;
            }
            return retVal;
        }

        /// <summary>
        /// Does the same hour lookup as GetCallCenter on agent_stats, matched on UserId, and
        /// returns an empty object when no row matches.
        /// </summary>
        public static JObject GetAgent(string UserId, DateTime atDateTime)
        {
            JObject retVal = new JObject();
            try
            {
                using (SQLiteConnection con = new SQLiteConnection(_ConnectionString))
                {
                    con.Open();

                    string sql = string.Format("SELECT * FROM agent_stats where strftime('%Y-%m-%dT%H', DateTime) = '{0}' and UserId = @UserId limit 1",
                                                atDateTime.ToString("yyyy-MM-ddTHH"));

                    using (SQLiteCommand command = new SQLiteCommand(sql, con))
                    {
                        command.Parameters.AddWithValue("@UserId", UserId ?? "");
                        using (SQLiteDataReader reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                for (int i = 0; i < reader.FieldCount; i++)
                                {

                                    var fieldName = reader.GetName(i);
                                    retVal.Add(new JProperty(fieldName, reader.GetValue(i)));

                                }
                            }
                        }
                    }
                    con.Close();
                }
            }
            catch (Exception ex)
            {
                _DBLogger.Log("GetAgent " + UserId + " " + atDateTime.ToString() + " Failed :" + ex.Message);
                throw ex;
            }
            return retVal;
        }

        /// <summary>
        /// Replaces a counter in thisHour with its rise since lastHour: 50 now and 30 before gives
        /// 20. When the current value is 0, or lower than before (10 now, 30 before), the
        /// subtraction is skipped and the current value is written back as an int. A counter that
        /// went down therefore shows its current value, not a negative difference.
        /// </summary>
        private static void GetIntDifference(JObject thisHour, JObject lastHour, string FieldName)
        {
            if ((int)thisHour[FieldName] != 0 && (int)lastHour[FieldName] <= (int)thisHour[FieldName])
                thisHour[FieldName] = (int)thisHour[FieldName] - (int)lastHour[FieldName];
            else thisHour[FieldName] = (int)thisHour[FieldName];
        }
        /// <summary>
        /// Agent version of GetCallCenterDifference: the listed counters become their rise since
        /// the previous hour's agent_stats row, with the same hour-0 and missing-row rules.
        /// </summary>
        public static JObject GetAgentHourlyDifference(string UserId, DateTime atDateTime)
        {
            JObject retVal = new JObject();
            try
            {
                if(atDateTime.Hour == 0)
                {
                    return GetAgent(UserId, atDateTime);
                }

                retVal = GetAgent(UserId, atDateTime);
                JObject lastHour = GetAgent(UserId, atDateTime.AddHours(-1));

                int acdCalls = 0;
                if (retVal.HasValues && lastHour.HasValues)
                {
                    // Keeps the running total from before it is replaced by the difference, for
                    // the debug output below.
                    acdCalls = Convert.ToInt32(retVal["TotalACDCallsAllGroups"]);

                    GetIntDifference(retVal, lastHour, "xsi_totalAvailableTime");
                    GetIntDifference(retVal, lastHour, "TotalACDCallTime_Calc");
                    GetIntDifference(retVal, lastHour, "TotalOutgoingACDCallTime_Calc");
                    GetIntDifference(retVal, lastHour, "IncomingGroup");
                    GetIntDifference(retVal, lastHour, "IncomingExternal");
                    GetIntDifference(retVal, lastHour, "TotalIncoming");
                    GetIntDifference(retVal, lastHour, "OutgoingGroup");
                    GetIntDifference(retVal, lastHour, "OutgoingExternal");
                    GetIntDifference(retVal, lastHour, "TotalOutgoing");
                    GetIntDifference(retVal, lastHour, "TotalACDCallsAllGroups");

                }
                // Runs only with a debugger attached. lastHour may be empty here, so the
                // null-conditional calls print nothing for a missing value.
                if (Debugger.IsAttached)
                {
                    Console.WriteLine(UserId + " ACDCALLS = this hour = " + acdCalls.ToString()
                        + " last hour " + lastHour["TotalACDCallsAllGroups"]?.ToString() 
                        + " diff " + retVal["TotalACDCallsAllGroups"]?.ToString());
                }
            }
            catch (Exception ex)
            {
                _DBLogger.Log("GetAgentHourlyDifference " + UserId + " " + atDateTime.ToString() + " Failed :" + ex.Message);
                throw ex;
            }
            return retVal;
        }

        #endregion
    

        /// <summary>
        /// Returns every acd_calls row for CallCenterId with dtAdded between dtFrom and dtTo, both
        /// ends included, each as a JSON object keyed by column name. The bounds are written in the
        /// sortable s form and compared as text. Errors are logged and rethrown.
        /// </summary>
        public static JArray GetCalls(DateTime dtFrom, DateTime dtTo, string CallCenterId, string CallState)
        {
            JArray retVal = new JArray();
            try
            {
                using (SQLiteConnection con = new SQLiteConnection(_ConnectionString))
                {
                    con.Open();

                    string sql = string.Format("SELECT * FROM acd_calls where dtAdded >= '{0}' and dtAdded <= '{1}' and CallCenterId=@CallCenterId",
                                                dtFrom.ToString("s", System.Globalization.CultureInfo.InvariantCulture),
                                                dtTo.ToString("s", System.Globalization.CultureInfo.InvariantCulture));
                    // CallState is matched case-insensitively. all and any unrecognised value add
                    // no state filter, abandoned keeps calls whose state is still Ringing, and
                    // connected keeps Connected ones. A null CallState throws here.
                    if (!(CallState.ToLower() == "all"))
                    {
                        switch(CallState.ToLower())
                        {
                            case "abandoned":
                                sql += " and CallState ='Ringing'";
                                break;
                            case "connected":
                                sql += " and CallState ='Connected'";
                                break;
                        }
                    }

                    using (SQLiteCommand command = new SQLiteCommand(sql, con))
                    {
                        command.Parameters.AddWithValue("@CallCenterId", CallCenterId ?? "");
                        using (SQLiteDataReader reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                JObject call = new JObject();
                                for (int i = 0; i < reader.FieldCount; i++)
                                {

                                    var fieldName = reader.GetName(i);
                                    call.Add(new JProperty(fieldName, reader.GetValue(i)));

                                }
                                retVal.Add(call);
                            }
                        }
                    }
                    con.Close();
                }
            }
            catch (Exception ex)
            {
                _DBLogger.Log("GetCalls " + dtFrom.ToString() + " to " + dtTo.ToString() + " Failed :" + ex.Message);
                throw ex;
            }
            return retVal;
        }

        /// <summary>
        /// Deletes rows older than dtBeforeDate from all three tables, using DateTime for the stats
        /// tables and dtAdded for acd_calls, compared as text in the sortable s form. Nothing here
        /// catches errors and there is no transaction, so an exception reaches the caller and
        /// deletes already done stay done.
        /// </summary>
        public static void DeleteOldData(DateTime dtBeforeDate)
        {
            using (SQLiteConnection con = new SQLiteConnection(_ConnectionString))
            {
                con.Open();

                string sql = string.Format("DELETE FROM call_center_stats where DateTime < '{0}'",
                                            dtBeforeDate.ToString("s", System.Globalization.CultureInfo.InvariantCulture));
                SQLiteCommand command = new SQLiteCommand(sql, con);
                command.ExecuteNonQuery();

                sql = string.Format("DELETE FROM agent_stats where DateTime < '{0}'",
                                            dtBeforeDate.ToString("s", System.Globalization.CultureInfo.InvariantCulture));
                command = new SQLiteCommand(sql, con);
                command.ExecuteNonQuery();

                sql = string.Format("DELETE FROM acd_calls where dtAdded < '{0}'",
                                            dtBeforeDate.ToString("s", System.Globalization.CultureInfo.InvariantCulture));
                command = new SQLiteCommand(sql, con);
                command.ExecuteNonQuery();

            }
        }
    }
}
