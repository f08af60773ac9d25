/*
 * Master page shared by the transaction pages. It holds the client, group, exchange and folio
 * controls, the scheme label and the message label. Content pages subscribe to btnClickedEvent to
 * reload data when a client is picked. They call SubmitTransaction, which copies the master's
 * selections into the order and then hands it to MFManager with the session's connection string.
 */
using FT;
using FT.GenericBL;
using FT.MutualFundBL;
using System;
using System.Data;
using System.Drawing;

public partial class MF_MasterPages_Transactions : System.Web.UI.MasterPage
{
    #region Properties

    /// <summary>
    /// Raised by btnGetClient; when nothing has subscribed, the click does nothing.
    /// </summary>
    public event EventHandler<EventArgs> btnClickedEvent;

    public string TransactionType { get; set; }

    public string PageTitle
    {
        set { Page.Title = value; }
    }

    public string ExchangeCode
    {
        get { return ddlExchange.SelectedValue; }
        set { ddlExchange.SelectedValue = value; }
    }

    // An admin orders for the client he types, a client for himself
    public string ClientId
    {
        get { return GenericConfigManager.IsAdminUser ? txtClientId.Text.Trim() : SessionManager.GetLoggedinUser.UserId; }
        set { txtClientId.Text = value; }
    }

    public string GroupId
    {
        // Follows the same rule as ClientId: a non-admin's group always comes from the session.
        get { return GenericConfigManager.IsAdminUser ? ddlGroupId.SelectedValue : SessionManager.GetLoggedinUser.GroupId; }
        set { ddlGroupId.SelectedValue = value; }
    }

    public string FolioNo
    {
        get { return ddlFolioNo.SelectedValue; }
    }

    public bool EnabledClientId
    {
        set
        {
            txtClientId.Enabled = value;
            ddlGroupId.Enabled = value;
        }
    }

    #endregion

    #region PageEvents

    protected void btnGetClient_Click(object sender, EventArgs e)
    {
        try
        {
            if (btnClickedEvent != null)
            {
                btnClickedEvent(sender, e);
            }
        }
        catch (Exception ex)
        {
            // Exceptions thrown by subscribers are logged and swallowed, so the page still
            // renders.
            ErrorLog.WriteLog("Transactions.master", "btnGetClient_Click", ex.ToString());
        }
    }

    #endregion

    #region Methods

    public void BindGroupId()
    {
        // Needs a signed-in user, whose connection string chooses the database.
        ddlGroupId.DataSource = MFManager.GetGroupIds(SessionManager.GetLoggedinUser.UserInfo.MFConString);
        ddlGroupId.DataBind();
    }

    public void BindExchange()
    {
        ddlExchange.DataSource = MFManager.GetExchanges(SessionManager.GetLoggedinUser.UserInfo.MFConString);
        ddlExchange.DataBind();
    }

    public void SetErrorMessage(string strMessage, bool blnSuccess)
    {
        lblMessage.Text = strMessage;
        lblMessage.ForeColor = blnSuccess ? Color.Green : Color.Red;
    }

    public void SetSchemeBasicDetails(DataSet dsScheme)
    {
        // Reads the first row of the first table, the one GetSchemeDetails fills. The label reads
        // like "name (AMC), NAV 45.67 on 2026-12-11".
        DataRow drScheme = dsScheme.Tables[0].Rows[0];
        lblScheme.Text = drScheme["scheme_name"] + " (" + drScheme["amc_name"] + "), NAV " + drScheme["nav"] + " on " + drScheme["nav_date"];
    }

    public void SetUserSchemeDetails(DataSet dsUser, string strTransactionMode, TransactionDetails objTransactionDetails)
    {
        // Only the holdings table is bound here.
        ddlFolioNo.DataSource = dsUser.Tables[0];
        ddlFolioNo.DataBind();
    }

    public bool OnSubmit()
    {
        // For a client, ClientId comes from the session, so this check mostly stops an admin who
        // left the box empty.
        if (ClientId.Length == 0)
        {
            SetErrorMessage(MsgManager.GetMsgCodeValue("MF47"), false);
            return false;
        }
        return true;
    }

    public GenericResponse SubmitTransaction(TransactionDetails objTransactionDetails, string strOEUIMode)
    {
        objTransactionDetails.UserId = ClientId;
        objTransactionDetails.GroupId = GroupId;
        objTransactionDetails.FolioNo = FolioNo;
        // Convert.ToInt32 throws when the exchange selection is empty.
        objTransactionDetails.ExchangeCode = Convert.ToInt32(ExchangeCode);
        return MFManager.SubmitTransaction(objTransactionDetails, strOEUIMode, SessionManager.GetLoggedinUser.UserInfo.MFConString);
    }

    #endregion
}
