/*
 * Grid of a scheme's SWP frequencies, one row each with boxes for amount, installments and start
 * date, plus a hand-rendered radio button per row. The page sets the properties and calls BindGrid
 * to show them. On postback, PreservGridState restores the chosen row from the form, and
 * SetSelectedRowValues then copies that row back into the properties.
 */
using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;

public partial class MF_UserControls_SysOEGrid : UserControl
{
    #region Properties

    public string TransactionType { get; set; }
    public string TransactionMode { get; set; }
    public string Amount { get; set; }
    public string NoOfInstallment { get; set; }
    public string Frequency { get; set; }
    public string StartingDate { get; set; }

    #endregion

    #region Methods

    // Keeps the row the user chose, also while the grid is disabled
    public void PreservGridState()
    {
        // The radios share the plain name rbSelectedRow and carry the row index, so the form holds
        // at most one index. When no value is posted, SelectedIndex is left unchanged.
        if (Request.Form["rbSelectedRow"] != null)
        {
            gvSysOE.SelectedIndex = Convert.ToInt32(Request.Form["rbSelectedRow"]);
        }
    }

    // Selects and fills the row of a preset Frequency
    public void BindGrid(DataTable dtGrid)
    {
        gvSysOE.DataSource = dtGrid;
        gvSysOE.DataBind();
        // Clearing first means no row stays selected when Frequency matches no data key. For
        // example, Frequency "Monthly" selects the row whose key is Monthly.
        gvSysOE.SelectedIndex = -1;
        foreach (GridViewRow gvrRow in gvSysOE.Rows)
        {
            if (gvSysOE.DataKeys[gvrRow.RowIndex].Value.ToString() == Frequency)
            {
                gvSysOE.SelectedIndex = gvrRow.RowIndex;
                ((TextBox)gvrRow.FindControl("txtAmount")).Text = Amount;
                ((TextBox)gvrRow.FindControl("txtNoOfInstallment")).Text = NoOfInstallment;
                ((TextBox)gvrRow.FindControl("txtStartingDate")).Text = StartingDate;
            }
        }
    }

    public void SetSelectedRowValues()
    {
        GridViewRow gvrRow = gvSysOE.SelectedRow;
        if (gvrRow != null)
        {
            Frequency = gvSysOE.SelectedValue.ToString();
            Amount = ((TextBox)gvrRow.FindControl("txtAmount")).Text.Trim();
            NoOfInstallment = ((TextBox)gvrRow.FindControl("txtNoOfInstallment")).Text.Trim();
            StartingDate = ((TextBox)gvrRow.FindControl("txtStartingDate")).Text.Trim();
        }
    }

    public void EnblDsblGrid(bool blnEnable)
    {
        gvSysOE.Enabled = blnEnable;
    }

    #endregion

    protected void Page_PreRender(object sender, EventArgs e)
    {
        foreach (GridViewRow gvrRow in gvSysOE.Rows)
        {
            ((Literal)gvrRow.FindControl("litSelect")).Text = "<input type=\"radio\" name=\"rbSelectedRow\" value=\"" + gvrRow.RowIndex + "\""
                + (gvrRow.RowIndex == gvSysOE.SelectedIndex ? " checked" : "") + (gvSysOE.Enabled ? "" : " disabled") + " />";
        }
    }
}
