/*
 * Handles SWP orders in a PostgreSQL database through Npgsql. Every query goes through GetTable,
 * which binds positional arguments as @p0, @p1 and so on and returns a DataTable.
 * TransactionDetails carries one order, either loaded from the orders table by its constructor or
 * filled in by the caller. MFManager reads scheme, holding and lookup data into GenericResponse
 * datasets, and it checks and stores orders. The last-update text loaded with an order is sent
 * back on modification, so the save succeeds only if the row was not changed in between.
 */
using FT.GenericBL;
using Npgsql;
using System;
using System.Data;

namespace FT.MutualFundBL
{
    public class TransactionDetails
    {
        #region Properties

        public string TransactionSeqNo { get; set; }
        public string BaseTransactionSeqNo { get; set; }
        public string TransactionType { get; set; }
        public string SubTransactionType { get; set; }
        public string TransactionMode { get; set; }
        public string UserId { get; set; }
        public string GroupId { get; set; }
        public int ExchangeCode { get; set; }
        public string SchemeCode { get; set; }
        public string AMCCode { get; set; }
        public string FolioNo { get; set; }
        public double Amount { get; set; }
        public string Frequency { get; set; }
        public int EnrolmentPeriod { get; set; }
        public int RemainingDues { get; set; }
        public string StartingDate { get; set; }
        public string Option { get; set; }
        public string LastUpdateTime { get; set; }

        #endregion

        public TransactionDetails()
        {
        }

        // SchemeCode stays empty when there is no such order
        public TransactionDetails(string strTransactionNo, string strTransactionType, string strConString)
        {
            SchemeCode = string.Empty;
            // The sequence number is compared as text so the string argument binds directly. Dates
            // are read as text in PostgreSQL's ISO form, such as 2027-01-05. The last-update text
            // is kept verbatim for the later conditional update.
            DataTable dtOrder = MFManager.GetTable("select *, start_date::text as start_text, last_update::text as update_text from orders where seq_no::text = @p0 and trans_type = @p1",
                strConString, strTransactionNo, strTransactionType);
            if (dtOrder.Rows.Count > 0)
            {
                DataRow drOrder = dtOrder.Rows[0];
                UserId = drOrder["client_id"].ToString();
                GroupId = drOrder["group_id"].ToString();
                // This is a direct unboxing, so exch_code and installments must come back as
                // 32-bit integers; amount goes through Convert because it may be numeric.
                ExchangeCode = (int)drOrder["exch_code"];
                SchemeCode = drOrder["scheme_code"].ToString();
                AMCCode = drOrder["amc_code"].ToString();
                FolioNo = drOrder["folio_no"].ToString();
                Amount = Convert.ToDouble(drOrder["amount"]);
                Frequency = drOrder["frequency"].ToString();
                EnrolmentPeriod = (int)drOrder["installments"];
                StartingDate = drOrder["start_text"].ToString();
                Option = drOrder["swp_option"].ToString();
                LastUpdateTime = drOrder["update_text"].ToString();
            }
        }
    }

    public static class MFManager
    {
        public static GenericResponse GetSchemeDetails(int intExchCode, string strSchemeCode, string strTransactionType, string strConString, string strXPlazaGroupId)
        {
            GenericResponse gnrResponse = new GenericResponse();
            // Adds one table with the scheme's name, AMC, NAV and NAV date. Status is set true
            // whatever rows came back, so an unknown scheme shows up only as an empty table.
            gnrResponse.ResponseDataset.Tables.Add(GetTable("select scheme_name, amc_name, nav, nav_date::text as nav_date from schemes where scheme_code = @p0",
                strConString, strSchemeCode));
            gnrResponse.ResponseStatus = true;
            return gnrResponse;
        }

        // The client's folios in the scheme (all when none is given) and its SWP rows
        public static GenericResponse GetUserAMCDetails(string strUserId, string strGroupId, int intExchCode, string strSchemeCode, string strAMCCode,
            string strFolioNo, string strHoldingType, string strActive, string strTransactionType, string strConString)
        {
            GenericResponse gnrResponse = new GenericResponse();
            // Table 0 holds the client's holdings, with folio text such as "F11 - 250.5 units". A
            // null folio becomes '' so the @p4 test matches every folio, while "F11" keeps only
            // that folio.
            gnrResponse.ResponseDataset.Tables.Add(GetTable("select folio_no, folio_no || ' - ' || units || ' units' as folio_text from holdings"
                + " where client_id = @p0 and group_id = @p1 and scheme_code = @p2 and amc_code = @p3 and (@p4 = '' or folio_no = @p4) and exch_code = @p5",
                strConString, strUserId, strGroupId, strSchemeCode, strAMCCode, strFolioNo ?? string.Empty, intExchCode));
            // Table 1 holds the scheme's SWP rows. Callers index the tables by position, so this
            // order must stay.
            gnrResponse.ResponseDataset.Tables.Add(GetTable("select * from scheme_swp where scheme_code = @p0",
                strConString, strSchemeCode));
            gnrResponse.ResponseStatus = true;
            return gnrResponse;
        }

        public static DataTable GetGroupIds(string strConString)
        {
            return GetTable("select distinct group_id from holdings order by group_id", strConString);
        }

        public static DataTable GetExchanges(string strConString)
        {
            return GetTable("select exch_code, exch_name from exchanges order by exch_code", strConString);
        }

        // Checks the order; in mode "C" also saves it
        public static GenericResponse SubmitTransaction(TransactionDetails objTransactionDetails, string strOEUIMode, string strConString)
        {
            GenericResponse gnrResponse = new GenericResponse();
            // The rules come from the scheme_swp row for the chosen frequency. When no such row
            // exists, only the minimum checks are skipped; the date and option checks still run.
            DataTable dtSWP = GetTable("select * from scheme_swp where scheme_code = @p0 and frequency = @p1",
                strConString, objTransactionDetails.SchemeCode, objTransactionDetails.Frequency);
            if (dtSWP.Rows.Count == 0)
            {
                gnrResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF50"));
            }
            else
            {
                // Every rule is checked and messages accumulate, so the user sees them all at
                // once. For example, min_amount 1000 with Amount 500 adds the MF51 text followed
                // by 1000.
                if (objTransactionDetails.Amount < Convert.ToDouble(dtSWP.Rows[0]["min_amount"]))
                {
                    gnrResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF51") + dtSWP.Rows[0]["min_amount"]);
                }
                if (objTransactionDetails.EnrolmentPeriod < Convert.ToInt32(dtSWP.Rows[0]["min_installments"]))
                {
                    gnrResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF52") + dtSWP.Rows[0]["min_installments"]);
                }
            }
            if (string.IsNullOrEmpty(objTransactionDetails.StartingDate))
            {
                gnrResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF53"));
            }
            if (string.IsNullOrEmpty(objTransactionDetails.Option))
            {
                gnrResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF54"));
            }
            // Nothing is written unless every check passed and the mode is "C"; any other mode
            // only validates.
            if (gnrResponse.Messages.Count == 0 && strOEUIMode == "C")
            {
                // A modified order is saved only while unchanged since it was loaded
                string strSql = objTransactionDetails.TransactionMode == "2"
                    ? "update orders set amount = @p0, frequency = @p1, installments = @p2, remaining_dues = @p3, start_date = @p4::date, swp_option = @p5,"
                        + " folio_no = @p6, last_update = now() where seq_no::text = @p7 and last_update::text = @p8 returning seq_no"
                    : "insert into orders (amount, frequency, installments, remaining_dues, start_date, swp_option, folio_no, trans_type, client_id, group_id,"
                        + " exch_code, scheme_code, amc_code) values (@p0, @p1, @p2, @p3, @p4::date, @p5, @p6, @p9, @p10, @p11, @p12, @p13, @p14) returning seq_no";
                // One argument list serves both statements: the update uses @p0 to @p8, and the
                // insert uses @p0 to @p6 and @p9 to @p14. RETURNING seq_no yields one row per
                // written order, so zero rows means the update found no row with that number and
                // that last-update text.
                if (GetTable(strSql, strConString, objTransactionDetails.Amount, objTransactionDetails.Frequency, objTransactionDetails.EnrolmentPeriod,
                    objTransactionDetails.RemainingDues, objTransactionDetails.StartingDate, objTransactionDetails.Option, objTransactionDetails.FolioNo,
                    objTransactionDetails.TransactionSeqNo, objTransactionDetails.LastUpdateTime, objTransactionDetails.TransactionType, objTransactionDetails.UserId,
                    objTransactionDetails.GroupId, objTransactionDetails.ExchangeCode, objTransactionDetails.SchemeCode, objTransactionDetails.AMCCode).Rows.Count == 0)
                {
                    gnrResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF55"));
                }
            }
            // Status is true exactly when no message was added, in validate-only mode as well.
            gnrResponse.ResponseStatus = gnrResponse.Messages.Count == 0;
            return gnrResponse;
        }

        // Runs one statement with parameters @p0, @p1, ...
        internal static DataTable GetTable(string strSql, string strConString, params object[] objParams)
        {
            // A new connection is made for each call and disposed on return; Fill opens and closes
            // it by itself.
            using (NpgsqlConnection objConnection = new NpgsqlConnection(strConString))
            {
                NpgsqlDataAdapter objAdapter = new NpgsqlDataAdapter(strSql, objConnection);
                for (int i = 0; i < objParams.Length; i++)
                {
                    // Names follow argument position, so the first argument is p0. A null argument
                    // is sent as DBNull so that it reaches the statement as SQL NULL.
                    objAdapter.SelectCommand.Parameters.AddWithValue("p" + i, objParams[i] ?? DBNull.Value);
                }
                DataTable dtResult = new DataTable();
                // A statement that returns no rows, such as an update without RETURNING, gives an
                // empty table.
                objAdapter.Fill(dtResult);
                return dtResult;
            }
        }
    }
}
