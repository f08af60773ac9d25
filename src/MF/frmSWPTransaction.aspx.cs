/*
 * Places or edits a systematic withdrawal plan (SWP) order for one mutual fund scheme. On first
 * load, request values choose one of two routes. The first route gets scheme, AMC and exchange
 * codes from a scheme selection page. The second gets a transaction mode and number from an order
 * book and loads the stored order as a TransactionDetails. Both routes call SetSchemeDetails and
 * then SetUserAMCTransactionDetails, which fill the master page and the SysOEGridUC grid. Submit
 * sends the order in mode "S" and, on success, locks the fields so confirm can send it in mode
 * "C". Hidden fields carry the scheme, AMC, transaction number, mode and order time across
 * postbacks.
 */
using FT.GenericBL;
using FT.MutualFundBL;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using FT;
using System.Collections.Specialized;

public partial class MF_frmSWPTransaction : BasePage, System.Web.SessionState.IRequiresSessionState
{
    #region Global Variables

    /// <summary>
    /// Set only during a first load in Page_Load; the page object is created per request, so this
    /// is null on postbacks.
    /// </summary>
    private NameValueCollection nvcCollection = null;

    #endregion

    #region Properties

    //To get reference of the master page, strongly typed
    public MF_MasterPages_Transactions Master
    {
        // Casting base.Master throws InvalidCastException if the page is hosted by any other
        // master type.
        get { return ((MF_MasterPages_Transactions)base.Master); }
    }

    #endregion

    #region PageEvents
    // Page Load event, here all the redirections of this page
    // And setting the display modes of the controls happen
    protected void Page_Load(object sender, EventArgs e)
    {
        try
        {
            // Subscribed on every request, postbacks included, so that when the master raises
            // btnClickedEvent the holdings and SWP grid are reloaded by Master_btnClickedEvent.
            Master.btnClickedEvent += new EventHandler<EventArgs>(Master_btnClickedEvent);

            // Set on every request before any branch, so the master always sees the SWP type.
            Master.TransactionType = "SWP";
            Master.PageTitle = "Mutual Fund - Place Order SWP";

            //To store user input changes
            SysOEGridUC.PreservGridState();

            // Only the first load reads the request; postbacks rely on the hidden fields and
            // control state kept from this load.
            if (!Page.IsPostBack)
            {
                // A null collection means no request values were found, which leads to message
                // MF38 below.
                nvcCollection = FT.RequestManager.GetNameValueCollection();

                if (nvcCollection != null)
                {
                    // The group and exchange lists are bound before the branches below assign
                    // Master.ExchangeCode, ClientId and GroupId.
                    Master.BindGroupId();
                    Master.BindExchange();

                    string strSchemeCode = string.Empty;
                    string strAMCCode = string.Empty;
                    string strClientId = string.Empty;
                    string strGroupId = string.Empty;
                    string strTransactionMode = string.Empty;
                    string strFolioNo = string.Empty;
                    string strTransactionNo;
                    string strExchCode = string.Empty;
                    TransactionDetails objTransactionDetails;

                    #region From Scheme Selection Page

                    // All three of SchemeCode, AMCCode and EC must be non-empty for this route;
                    // otherwise control falls through to the order book check.
                    if ((!string.IsNullOrEmpty(nvcCollection["SchemeCode"])
                            && !string.IsNullOrEmpty(nvcCollection["AMCCode"]))
                            && (!string.IsNullOrEmpty(nvcCollection["EC"])))
                    {
                        strSchemeCode = nvcCollection["SchemeCode"];
                        strAMCCode = nvcCollection["AMCCode"];

                        hidSchemeCode.Value = strSchemeCode;
                        hidAMCCode.Value = strAMCCode;

                        strExchCode = nvcCollection["EC"];

                        // EC is later passed to Convert.ToInt32, so a non-numeric value throws;
                        // the exception is only logged by the catch below.
                        Master.ExchangeCode = strExchCode;

                        if (strSchemeCode.Length > 0 && strAMCCode.Length > 0)
                        {
                            // Records the route: "UH" when the request names a client and group,
                            // "MW" when it does not.
                            hidBackMenuId.Value = "UH";
                            SetSchemeDetails(strSchemeCode, strExchCode);
                            // FolioNo is read without a check and may be null.
                            if (!string.IsNullOrEmpty(nvcCollection["ClientId"])
                                && !string.IsNullOrEmpty(nvcCollection["GroupId"]))
                            {
                                strClientId = nvcCollection["ClientId"];
                                strGroupId = nvcCollection["GroupId"];
                                strFolioNo = nvcCollection["FolioNo"];
                                // Mode "1" means a new order, so no stored TransactionDetails is
                                // passed.
                                SetUserAMCTransactionDetails(strClientId, strGroupId, strExchCode, strSchemeCode, strAMCCode, strFolioNo, "1", null);

                                // Only admin users get the master's client and group set from the
                                // request, but the client field is disabled for every user on this
                                // path.
                                if (GenericConfigManager.IsAdminUser)
                                {
                                    Master.ClientId = strClientId;
                                    Master.GroupId = strGroupId;
                                }
                                Master.EnabledClientId = false;
                            }
                            else
                            {
                                hidBackMenuId.Value = "MW";
                                // For admin users nothing is loaded here; details load later
                                // through Master_btnClickedEvent, using the master's ClientId and
                                // GroupId.
                                if (!GenericConfigManager.IsAdminUser)
                                {
                                    strClientId = SessionManager.GetLoggedinUser.UserId;
                                    strGroupId = SessionManager.GetLoggedinUser.GroupId;
                                    // The request has no folio on this path, so the master's
                                    // current FolioNo is used.
                                    SetUserAMCTransactionDetails(strClientId, strGroupId, strExchCode, strSchemeCode, strAMCCode, Master.FolioNo, "1", null);
                                }
                            }
                        }
                        else
                        {
                            Master.SetErrorMessage(MsgManager.GetMsgCodeValue("MF19"), false);
                        }
                    }
                    #endregion

                    #region From Order Book

                    else if (!string.IsNullOrEmpty(nvcCollection["TransactionMode"]))
                    {
                        hidTransactionMode.Value = nvcCollection["TransactionMode"];
                        // A missing TransactionNo ends this branch with no message, while an empty
                        // one shows MF37.
                        if (nvcCollection["TransactionNo"] != null)
                        {
                            strTransactionNo = nvcCollection["TransactionNo"];
                            if (strTransactionNo.Length > 0)
                            {
                                // Mode "2" keeps the number in hidTransactionNo for an edit. Mode
                                // "6" does not keep it, so that order is later submitted as new.
                                if (hidTransactionMode.Value == "2")
                                {
                                    hidTransactionNo.Value = strTransactionNo;
                                    hidBackMenuId.Value = "OB";
                                }
                                else if (hidTransactionMode.Value == "6")
                                {
                                    hidBackMenuId.Value = "SB";
                                }
                                // Loads the stored order by its number, using the logged-in user's
                                // MF connection string.
                                objTransactionDetails = new TransactionDetails(strTransactionNo, "SWP", SessionManager.GetLoggedinUser.UserInfo.MFConString);

                                strSchemeCode = objTransactionDetails.SchemeCode;
                                hidSchemeCode.Value = strSchemeCode;
                                hidAMCCode.Value = objTransactionDetails.AMCCode;

                                strExchCode = objTransactionDetails.ExchangeCode.ToString();
                                Master.ExchangeCode = objTransactionDetails.ExchangeCode.ToString();

                                if (GenericConfigManager.IsAdminUser)
                                {
                                    Master.ClientId = objTransactionDetails.UserId;
                                    Master.GroupId = objTransactionDetails.GroupId;
                                }
                                Master.EnabledClientId = false;

                                if (strSchemeCode.Length > 0)
                                {
                                    SetSchemeDetails(strSchemeCode, strExchCode);
                                    // The mode taken from the request is passed on, so modes "2"
                                    // and "6" prefill the grid from the stored order.
                                    SetUserAMCTransactionDetails(objTransactionDetails.UserId, objTransactionDetails.GroupId, objTransactionDetails.ExchangeCode.ToString(), strSchemeCode, objTransactionDetails.AMCCode, objTransactionDetails.FolioNo, hidTransactionMode.Value, objTransactionDetails);
                                }
                                else
                                {
                                    Master.SetErrorMessage(MsgManager.GetMsgCodeValue("MF19"), false);
                                }
                            }
                            else
                            {
                                Master.SetErrorMessage(MsgManager.GetMsgCodeValue("MF37"), false);
                            }
                        }
                    }
                    #endregion

                }
                else
                {
                    Master.SetErrorMessage(MsgManager.GetMsgCodeValue("MF38"), false);
                }
            }
        }

        catch (Exception ex)
        {
            // Errors are only logged; the page renders with no message to the user.
            ErrorLog.WriteLog("frmSWPTransaction.aspx", "Page_Load", ex.ToString());
        }
    }
    #endregion
    #region Control Events

    /// <summary>
    /// Reloads holdings and SWP rows as a new order (mode "1") from the master's current client,
    /// group, exchange and folio, plus the scheme kept in hidden fields.
    /// </summary>
    private void Master_btnClickedEvent(object sender, EventArgs e)
    {
        SetUserAMCTransactionDetails(Master.ClientId, Master.GroupId, Master.ExchangeCode, hidSchemeCode.Value, hidAMCCode.Value, Master.FolioNo, "1", null);
    }

    #endregion

    #region UIMethods

    #region SetControllersData

    // This event is for setting the scheme details, which was selected
    private void SetSchemeDetails(string strSchemeCode, string strExchCode)
    {
        // The master gets scheme details only when the call succeeds and returns at least one
        // table; otherwise nothing is shown and no message is set.
        GenericResponse gnrResponse = MFManager.GetSchemeDetails(Convert.ToInt32(strExchCode), strSchemeCode, "SIP", SessionManager.GetLoggedinUser.UserInfo.MFConString, SessionManager.GetLoggedinUser.XPlazaGroupId);

        if (gnrResponse.ResponseStatus && gnrResponse.ResponseDataset.Tables.Count > 0)
        {
            Master.SetSchemeBasicDetails(gnrResponse.ResponseDataset);
        }
    }

    // Page to load the scheme details/order details
    // Depending on the input based mode selection
    private void SetUserAMCTransactionDetails(string strUserId, string strGroupId, string strExchCode, string strSchemeCode, string strAMCCode,
                                              string strFolioNo, string strTransactionMode, TransactionDetails objTransactionDetails)
    {
        // The fixed arguments "P", "Y" and "SWP" are sent on every call, whatever the mode.
        GenericResponse gnrResponse = MFManager.GetUserAMCDetails(strUserId, strGroupId,
            Convert.ToInt32(strExchCode), strSchemeCode, strAMCCode, strFolioNo,
            "P", "Y", "SWP", SessionManager.GetLoggedinUser.UserInfo.MFConString);

        Master.TransactionType = "SWP";
        SysOEGridUC.TransactionType = "SWP";
        // Modes "2" and "6" read objTransactionDetails, so callers pass null only with mode "1".
        // Amount is formatted to two decimals, e.g. 1500 becomes "1500.00".
        if (strTransactionMode == "2")
        {
            // The stored last-update time is kept here and sent back as LastUpdateTime when an
            // edit is submitted.
            hidOrderTime.Value = objTransactionDetails.LastUpdateTime;
            SysOEGridUC.TransactionMode = "2";
            SysOEGridUC.Amount = objTransactionDetails.Amount.ToString("0.00");
            SysOEGridUC.NoOfInstallment = objTransactionDetails.EnrolmentPeriod.ToString();
            SysOEGridUC.Frequency = objTransactionDetails.Frequency;
            SysOEGridUC.StartingDate = objTransactionDetails.StartingDate;
            rblSWPOptions.SelectedValue = objTransactionDetails.Option.ToString();
        }
        // Mode "6" copies the stored values except the starting date and order time. It resets
        // hidTransactionMode to "1" before the master call below, so the master and a later submit
        // both treat the order as new.
        if (strTransactionMode == "6")
        {
            hidTransactionMode.Value = "1";
            SysOEGridUC.TransactionMode = "6";
            SysOEGridUC.Amount = objTransactionDetails.Amount.ToString("0.00");
            SysOEGridUC.NoOfInstallment = objTransactionDetails.EnrolmentPeriod.ToString();
            SysOEGridUC.Frequency = objTransactionDetails.Frequency;
            rblSWPOptions.SelectedValue = objTransactionDetails.Option.ToString();
        }
        // The hidden mode is passed rather than the parameter, so after the mode "6" reset the
        // master receives "1".
        if (gnrResponse.ResponseStatus && gnrResponse.ResponseDataset.Tables.Count > 0)
        {
            Master.SetUserSchemeDetails(gnrResponse.ResponseDataset, hidTransactionMode.Value, objTransactionDetails);
        }
        // Table index 1 holds the SWP rows; it is bound to the grid only when it has rows, and
        // this check does not depend on ResponseStatus.
        if (gnrResponse.ResponseDataset.Tables.Count > 1)
        {
            DataTable dtSWPDetails = gnrResponse.ResponseDataset.Tables[1];
            if (dtSWPDetails != null && dtSWPDetails.Rows.Count > 0)
            {
                SetSchemeSWPDetails(dtSWPDetails);
            }
        }
    }

    // Setting the SWP details to the grid
    private void SetSchemeSWPDetails(DataTable dtSWPDetails)
    {
        SysOEGridUC.BindGrid(dtSWPDetails);
    }
    #endregion
    #region ProcessData

    // Submit button click event, which raises the order through the master page
    protected void btnSubmit_Click(object sender, EventArgs e)
    {
        try
        {
            // Copies the selected grid row into the grid's Amount, Frequency, NoOfInstallment and
            // StartingDate before the master validates.
            SysOEGridUC.SetSelectedRowValues();

            // When the master's validation fails, nothing is submitted.
            if (Master.OnSubmit())
            {
                // "S" is the submit step. Messages are shown even when it succeeds, and success
                // moves the page into the confirm state.
                GenericResponse gnrResponse = SubmitTransactionToMaster("S");

                if (gnrResponse.Messages.Count > 0)
                {
                    Master.SetErrorMessage(PrepareDisplayMessage(gnrResponse.Messages), false);
                }
                if (gnrResponse.ResponseStatus)
                {
                    DisableFields();
                }
            }
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("frmSWPTransaction.aspx", "btnSubmit_Click", ex.ToString());
            Master.SetErrorMessage(MsgManager.GetMsgCodeValue("MF45"), false);
        }
    }

    //  To Club all order submission errors
    private string PrepareDisplayMessage(List<string> lstMessages)
    {
        // Each message is prefixed with "<br/><li>". For example, messages "A" and "B" give
        // "<br/><li>A<br/><li>B", and an empty list gives an empty string.
        StringBuilder sbMessage = new StringBuilder();
        foreach (string strMessage in lstMessages)
        {
            sbMessage.Append("<br/><li>");
            sbMessage.Append(strMessage);
        }

        return sbMessage.ToString();
    }

    // This is the common method, where both submit and confirm methods
    // try to make the order
    private GenericResponse SubmitTransactionToMaster(string strOEUIMode)
    {
        TransactionDetails objTransactionDetails = new TransactionDetails();

        // Scheme and AMC come from hidden fields set on first load, since the request values are
        // not read again on postback.
        objTransactionDetails.SchemeCode = hidSchemeCode.Value.Trim();
        objTransactionDetails.AMCCode = hidAMCCode.Value.Trim();
        objTransactionDetails.TransactionType = "SWP";
        // Only mode "2" sends the stored number, as both TransactionSeqNo and
        // BaseTransactionSeqNo, together with the stored update time. Every other mode, "6"
        // included, is sent as "1".
        if (hidTransactionMode.Value == "2")
        {
            objTransactionDetails.TransactionMode = "2";
            objTransactionDetails.TransactionSeqNo = hidTransactionNo.Value.Trim();
            objTransactionDetails.BaseTransactionSeqNo = hidTransactionNo.Value.Trim();
            objTransactionDetails.LastUpdateTime = hidOrderTime.Value.Trim();
        }
        else
        {
            objTransactionDetails.TransactionMode = "1";
        }
        // Read again here because btnConfirm_Click calls this method without calling
        // SetSelectedRowValues first.
        SysOEGridUC.SetSelectedRowValues();
        objTransactionDetails.Amount = Convert.ToDouble(SysOEGridUC.Amount);
        objTransactionDetails.Frequency = SysOEGridUC.Frequency;
        objTransactionDetails.EnrolmentPeriod = Convert.ToInt32(SysOEGridUC.NoOfInstallment);
        // One less than the installments: 12 installments give 11 remaining dues, and 0 gives -1.
        objTransactionDetails.RemainingDues = objTransactionDetails.EnrolmentPeriod - 1;
        objTransactionDetails.StartingDate = SysOEGridUC.StartingDate;
        objTransactionDetails.SubTransactionType = "SWP";
        objTransactionDetails.Option = rblSWPOptions.SelectedValue;


        // The mode ("S" or "C") is passed through unchanged to the master.
        return Master.SubmitTransaction(objTransactionDetails, strOEUIMode);

    }


    // Here depending on the create or edit mode 
    // Setting the succss message/validation message
    protected void btnConfirm_Click(object sender, EventArgs e)
    {
        try
        {
            GenericResponse gnrResponse = SubmitTransactionToMaster("C");

            // On failure the messages are shown and the fields are unlocked so the order can be
            // changed. On success, MF145 is shown for an edit (mode "2") and MF46 otherwise.
            if (!gnrResponse.ResponseStatus)
            {
                Master.SetErrorMessage(PrepareDisplayMessage(gnrResponse.Messages), false);
                EnableFields();
            }
            else if (hidTransactionMode.Value == "2")
            {
                Master.SetErrorMessage(MsgManager.GetMsgCodeValue("MF145"), true);
            }
            else
            {
                Master.SetErrorMessage(MsgManager.GetMsgCodeValue("MF46"), true);
            }
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("frmSWPTransaction.aspx", "btnConfirm_Click", ex.ToString());
            Master.SetErrorMessage(MsgManager.GetMsgCodeValue("MF45"), false);
        }
    }

    // On Submit click the controls should be disable
    // on successful order submission
    private void DisableFields()
    {
        // The grid, options and terms checkbox are locked so the values confirmed are the ones
        // already submitted.
        rblSWPOptions.Enabled = false;
        chkTC.Enabled = false;
        // Swaps the button areas with inline display styles, hiding submit and showing confirm;
        // EnableFields reverses this.
        divSubmit.Style.Add("display", "none");
        divConfirm.Style.Add("display", "block");
        SysOEGridUC.EnblDsblGrid(false);
    }

    // Initial enablity of the fields
    private void EnableFields()
    {
        rblSWPOptions.Enabled = true;
        chkTC.Enabled = true;
        divSubmit.Style.Add("display", "block");
        divConfirm.Style.Add("display", "none");
        SysOEGridUC.EnblDsblGrid(true);
    }
    #endregion
    #endregion

    #region ButtonEvents
    //BackButton event
    protected void btnBack_Click(object sender, EventArgs e)
    {
        // Server.Transfer with preserveForm false does not pass this page's form and query values
        // to the holdings page.
        Server.Transfer("frmUnitHoldings.aspx", false);
    }

    //CancelButton event
    protected void btnCancel_Click(object sender, EventArgs e)
    {
        // Cancel only returns the page to its editable state; nothing is sent to the master.
        EnableFields();
    }
    #endregion
}
