/*
 * Runs stored procedures for the web pages. Pramz wraps strings as unnamed parameters, and Command
 * builds a stored-procedure command and opens its connection. Each Execute method then runs that
 * command and closes the connection itself, while OpenReader leaves the connection with the
 * returned reader. PopulateComboByTable binds a list control through ExecuteDataview.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web.UI.WebControls;

public class DAL
{
    //Method to build the positional parameters of a stored procedure
    public SqlParameter[] Pramz(params string[] sValues)
    {
        SqlParameter[] pParams = new SqlParameter[sValues.Length];
        for (int i = 0; i < sValues.Length; i++)
        {
            pParams[i] = new SqlParameter();
            pParams[i].Value = sValues[i];
        }
        return pParams;
    }

    private SqlCommand Command(string sConnectionString, string sProcedure, SqlParameter[] pParams)
    {
        SqlCommand cmd = new SqlCommand(sProcedure, new SqlConnection(sConnectionString));
        cmd.CommandType = CommandType.StoredProcedure;
        cmd.Parameters.AddRange(pParams);
        // The connection is returned open, so the caller must close it, as each public method here
        // does.
        cmd.Connection.Open();
        return cmd;
    }

    //Method to open a reader that closes its connection when it is closed
    public SqlDataReader OpenReader(string sConnectionString, string sProcedure, SqlParameter[] pParams)
    {
        SqlCommand cmd = Command(sConnectionString, sProcedure, pParams);
        try
        {
            return cmd.ExecuteReader(CommandBehavior.CloseConnection);
        }
        catch
        {
            // If execution throws, there is no reader to close the connection, so it is closed
            // here before the exception is rethrown.
            cmd.Connection.Close();
            throw;
        }
    }

    public void ExecuterWriter(string sConnectionString, string sProcedure, SqlParameter[] pParams)
    {
        // Disposing the command does not close its connection, so the second using statement
        // closes it.
        using (SqlCommand cmd = Command(sConnectionString, sProcedure, pParams))
        using (cmd.Connection)
        {
            cmd.ExecuteNonQuery();
        }
    }

    public string ExecuteScalar(string sConnectionString, string sProcedure, SqlParameter[] pParams)
    {
        using (SqlCommand cmd = Command(sConnectionString, sProcedure, pParams))
        using (cmd.Connection)
        {
            object oValue = cmd.ExecuteScalar();
            // A procedure that returns no rows gives null, which becomes "". A DBNull result also
            // prints as "", so callers cannot tell either case from a real empty string.
            return oValue == null ? "" : oValue.ToString();
        }
    }

    public DataView ExecuteDataview(string sConnectionString, string sProcedure, SqlParameter[] pParams)
    {
        using (SqlCommand cmd = Command(sConnectionString, sProcedure, pParams))
        using (cmd.Connection)
        {
            DataTable dtTable = new DataTable();
            new SqlDataAdapter(cmd).Fill(dtTable);
            // The table is filled before the connection closes and holds its own rows, so the view
            // stays usable after this method returns.
            return dtTable.DefaultView;
        }
    }

    //Method to fill a list from a stored procedure, with an empty first item when bAddBlank
    public void PopulateComboByTable(ListControl lstList, string sProcedure, string sConnectionString, SqlParameter[] pParams,
                                     bool bAddBlank, string sTextField, string sValueField)
    {
        lstList.DataSource = ExecuteDataview(sConnectionString, sProcedure, pParams);
        lstList.DataTextField = sTextField;
        lstList.DataValueField = sValueField;
        lstList.DataBind();
        if (bAddBlank)
        {
            // This runs after DataBind because DataBind rebuilds Items. The blank entry has empty
            // text and an empty value.
            lstList.Items.Insert(0, new ListItem("", ""));
        }
    }

    public BoundColumn BoundColumnDetails(string sDataField, string sHeaderText)
    {
        BoundColumn bcColumn = new BoundColumn();
        bcColumn.DataField = sDataField;
        bcColumn.HeaderText = sHeaderText;
        return bcColumn;
    }
}
