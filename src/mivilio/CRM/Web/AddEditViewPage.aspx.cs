/*
 * Backs a page that creates, edits or deletes a saved grid view (a Report) for one business object
 * type. On the first request Page_Load takes the type from the "bot" query value or from the
 * report named by "id", asks the metadata manager for that type's properties, and fills the eight
 * display-column, four filter and two order-by combo boxes, preselecting the stored report's
 * values. The type name and report id are kept in ViewState, and filter-column postbacks, the
 * validators, save and delete read them back from there. On save the server validators run first,
 * and only a valid page is rebuilt into the report and stored through SaveOwnerReport.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Text.RegularExpressions;
using mivilio.CRM.Security;
using mivilio.CRM.Security.Collections;
using mivilio.CRM.Data.MetaData;
using mivilio.CRM.Data.MetaData.Collections;
using mivilio.CRM.Web.UI;
using mivilio.CRM.Web.UI.Controls;

namespace mivilio.CRM.Web
{
    /// <summary>
    /// Code-behind for the view editor; between requests the edited values live in the page
    /// controls, and only BOType and ID are carried in ViewState.
    /// </summary>
    public class AddEditViewPage : alsaLixPage
    {
        /// <summary>
        /// Created on first use by the MetaDataManager property for the current user and reused for
        /// the rest of the request.
        /// </summary>
        private CRMMetaDataManager _mdManager = null;
        /// <summary>
        /// Cache behind the User property, filled from the base page's user on first access.
        /// </summary>
        private ICRMUser _user = null;

        protected mivilio.CRM.Web.UI.Controls.Error _errControl;
        protected System.Web.UI.WebControls.Label _lblCreateNew;
        protected mivilio.CRM.Web.UserControls.UserViews _userViews;
        protected System.Web.UI.WebControls.Label _lblView;
        protected System.Web.UI.WebControls.Label _lblViewName;
        protected Telerik.WebControls.RadTextBox _txtName;
        protected System.Web.UI.WebControls.RequiredFieldValidator _requiredName;
        protected System.Web.UI.WebControls.Label _lblVisibility;
        protected System.Web.UI.WebControls.Label _lblViewUse;
        protected System.Web.UI.WebControls.RadioButton _rdbMeOnly;
        protected System.Web.UI.WebControls.RadioButton _rdbAllUsers;
        protected System.Web.UI.WebControls.Label _lblDisplayColumns;
        /// <summary>
        /// Display combos 1 to 8 show Grid[1] to Grid[8] of the loaded view, because Grid[0] is the
        /// Action column that save always puts first.
        /// </summary>
        protected Telerik.WebControls.RadComboBox _ddlDisplayColumn1;
        protected Telerik.WebControls.RadComboBox _ddlDisplayColumn2;
        protected Telerik.WebControls.RadComboBox _ddlDisplayColumn3;
        protected Telerik.WebControls.RadComboBox _ddlDisplayColumn4;
        protected System.Web.UI.WebControls.CustomValidator _DisplayColumnsRequiredValidator;
        /// <summary>
        /// Its ControlToValidate is pointed at whichever display combo CheckDisplayColumnsDuplicate
        /// last found duplicated, so the message appears next to that combo.
        /// </summary>
        protected System.Web.UI.WebControls.CustomValidator _DisplayColumnsValidator;
        protected Telerik.WebControls.RadComboBox _ddlDisplayColumn5;
        protected Telerik.WebControls.RadComboBox _ddlDisplayColumn6;
        protected Telerik.WebControls.RadComboBox _ddlDisplayColumn7;
        protected Telerik.WebControls.RadComboBox _ddlDisplayColumn8;
        protected System.Web.UI.WebControls.Label _lblFilterConditions;
        /// <summary>
        /// Each filter row is a column combo, an operator combo and a value box sharing one
        /// trailing digit; UpdateFilters relies on that digit to find the row's partners.
        /// </summary>
        protected Telerik.WebControls.RadComboBox _ddlFilterColumn1;
        protected Telerik.WebControls.RadComboBox _ddlOperators1;
        protected Telerik.WebControls.RadTextBox _txtValue1;
        protected System.Web.UI.WebControls.CustomValidator _Filter1Validator;
        protected Telerik.WebControls.RadComboBox _ddlFilterColumn2;
        protected Telerik.WebControls.RadComboBox _ddlOperators2;
        protected Telerik.WebControls.RadTextBox _txtValue2;
        protected System.Web.UI.WebControls.CustomValidator _Filter2Validator;
        protected Telerik.WebControls.RadComboBox _ddlFilterColumn3;
        protected Telerik.WebControls.RadComboBox _ddlOperators3;
        protected Telerik.WebControls.RadTextBox _txtValue3;
        protected System.Web.UI.WebControls.CustomValidator _Filter3Validator;
        protected Telerik.WebControls.RadComboBox _ddlFilterColumn4;
        protected Telerik.WebControls.RadComboBox _ddlOperators4;
        protected Telerik.WebControls.RadTextBox _txtValue4;
        protected System.Web.UI.WebControls.CustomValidator _Filter4Validator;
        protected System.Web.UI.WebControls.Label _lblConstants;
        protected System.Web.UI.WebControls.Label _lblOrderBy;
        /// <summary>
        /// Order-by rows 1 and 2 map to Query.OrderBy[0] and Query.OrderBy[1].
        /// </summary>
        protected Telerik.WebControls.RadComboBox _ddlOrderByColumn1;
        protected Telerik.WebControls.RadComboBox _ddlOrderByDirection1;
        protected Telerik.WebControls.RadComboBox _ddlOrderByColumn2;
        protected Telerik.WebControls.RadComboBox _ddlOrderByDirection2;
        protected System.Web.UI.WebControls.CustomValidator _OrderBysValidator;
        protected System.Web.UI.WebControls.CustomValidator _OrderByDirectionValidator1;
        protected System.Web.UI.WebControls.CustomValidator _OrderByDirectionValidator2;
        protected System.Web.UI.WebControls.Button _btnSave;
        protected System.Web.UI.WebControls.Button _btnDelete;
        protected System.Web.UI.WebControls.Button _btnCancel;
        protected System.Web.UI.WebControls.RegularExpressionValidator _vldRegexGenericName;
        //Filter Ajax
        protected Telerik.WebControls.RadAjaxManager _filterAjaxManager;
        #region Generic

        #region OrderByControls
        /// <summary>
        /// Returns the labels shown in the order-by direction combos; they must match the strings
        /// GetDirection(string) switches on.
        /// </summary>
        private ArrayList GetDirections()
        {
            ArrayList list = new ArrayList();
            list.Add("Ascendent");
            list.Add("Descendent");
            return list;
        }

        /// <summary>
        /// Maps a stored sort order to its combo label; any value other than ASC or DESC gives
        /// null, which preselects nothing.
        /// </summary>
        private string GetDirection(mivilio.CRM.Data.View.OrderType dir)
        {
            string direction = null;
            switch (dir)
            {
                case mivilio.CRM.Data.View.OrderType.ASC:
                    direction = "Ascendent";
                    break;
                case mivilio.CRM.Data.View.OrderType.DESC:
                    direction = "Descendent";
                    break;
            }
            return direction;
        }

        /// <summary>
        /// Maps a combo label back to a sort order; an empty or unknown label falls back to ASC.
        /// </summary>
        private mivilio.CRM.Data.View.OrderType GetDirection(string dir)
        {
            mivilio.CRM.Data.View.OrderType direction = mivilio.CRM.Data.View.OrderType.ASC;
            switch (dir)
            {
                case "Ascendent":
                    direction = mivilio.CRM.Data.View.OrderType.ASC;
                    break;
                case "Descendent":
                    direction = mivilio.CRM.Data.View.OrderType.DESC;
                    break;
            }
            return direction;
        }
        #endregion

        #region FilterControls
        /// <summary>
        /// Full operator list, offered when the selected filter column cannot be matched to a
        /// property; the labels must match those GetOperator(string) switches on.
        /// </summary>
        private ArrayList GetOperators()
        {
            ArrayList list = new ArrayList();
            list.Add("STARTS WITH");
            list.Add("EQUAL");
            list.Add("NOT EQUAL");
            list.Add("GREATER THAN");
            list.Add("LESS THAN");
            list.Add("GREATER OR EQUAL");
            list.Add("LESS OR EQUAL");
            list.Add("CONTAINS");
            return list;
        }

        /// <summary>
        /// Label to operator; anything not listed, including the blank choice, yields Equal.
        /// </summary>
        private mivilio.CRM.Data.View.Operator GetOperator(string op)
        {
            mivilio.CRM.Data.View.Operator oper = mivilio.CRM.Data.View.Operator.Equal;
            switch (op)
            {
                case "STARTS WITH":
                    oper = mivilio.CRM.Data.View.Operator.StartsWith;
                    break;
                case "EQUAL":
                    oper = mivilio.CRM.Data.View.Operator.Equal;
                    break;
                case "NOT EQUAL":
                    oper = mivilio.CRM.Data.View.Operator.NotEqual;
                    break;
                case "GREATER THAN":
                    oper = mivilio.CRM.Data.View.Operator.GreaterThan;
                    break;
                case "LESS THAN":
                    oper = mivilio.CRM.Data.View.Operator.LessThan;
                    break;
                case "GREATER OR EQUAL":
                    oper = mivilio.CRM.Data.View.Operator.GreaterOrEqual;
                    break;
                case "LESS OR EQUAL":
                    oper = mivilio.CRM.Data.View.Operator.LessOrEqual;
                    break;
                case "CONTAINS":
                    oper = mivilio.CRM.Data.View.Operator.Contains;
                    break;
            }
            return oper;
        }

        /// <summary>
        /// Operator to label, used to preselect the operator combo; values not listed give null.
        /// </summary>
        private string GetOperator(mivilio.CRM.Data.View.Operator op)
        {
            string operatorName = null;
            switch (op)
            {
                case mivilio.CRM.Data.View.Operator.StartsWith:
                    operatorName = "STARTS WITH";
                    break;
                case mivilio.CRM.Data.View.Operator.Equal:
                    operatorName = "EQUAL";
                    break;
                case mivilio.CRM.Data.View.Operator.NotEqual:
                    operatorName = "NOT EQUAL";
                    break;
                case mivilio.CRM.Data.View.Operator.GreaterThan:
                    operatorName = "GREATER THAN";
                    break;
                case mivilio.CRM.Data.View.Operator.LessThan:
                    operatorName = "LESS THAN";
                    break;
                case mivilio.CRM.Data.View.Operator.GreaterOrEqual:
                    operatorName = "GREATER OR EQUAL";
                    break;
                case mivilio.CRM.Data.View.Operator.LessOrEqual:
                    operatorName = "LESS OR EQUAL";
                    break;
                case mivilio.CRM.Data.View.Operator.Contains:
                    operatorName = "CONTAINS";
                    break;
            }
            return operatorName;
        }

        /// <summary>
        /// Upper-cases the label before matching, so "contains" and "CONTAINS" both give the enum's
        /// integer as text; an unknown label gives "-1", and a null argument throws on ToUpper.
        /// </summary>
        private string GetOperatorNumber(string operatorName)
        {
            string operatorNumber = "-1";
            switch (operatorName.ToUpper())
            {
                case "STARTS WITH":
                    operatorNumber = ((int)mivilio.CRM.Data.View.Operator.StartsWith).ToString();
                    break;
                case "EQUAL":
                    operatorNumber = ((int)mivilio.CRM.Data.View.Operator.Equal).ToString();
                    break;
                case "NOT EQUAL":
                    operatorNumber = ((int)mivilio.CRM.Data.View.Operator.NotEqual).ToString();
                    break;
                case "GREATER THAN":
                    operatorNumber = ((int)mivilio.CRM.Data.View.Operator.GreaterThan).ToString();
                    break;
                case "LESS THAN":
                    operatorNumber = ((int)mivilio.CRM.Data.View.Operator.LessThan).ToString();
                    break;
                case "GREATER OR EQUAL":
                    operatorNumber = ((int)mivilio.CRM.Data.View.Operator.GreaterOrEqual).ToString();
                    break;
                case "LESS OR EQUAL":
                    operatorNumber = ((int)mivilio.CRM.Data.View.Operator.LessOrEqual).ToString();
                    break;
                case "CONTAINS":
                    operatorNumber = ((int)mivilio.CRM.Data.View.Operator.Contains).ToString();
                    break;
            }
            return operatorNumber;
        }

        /// <summary>
        /// Registers each bracketed name in a filter value as a string query parameter, skipping
        /// names already present, so the four filters share one parameter per name; for "[TODAY]"
        /// the id group is TODAY and Parameter("TODAY", typeof(string)) is added once.
        /// </summary>
        private void CreateParameters(string text, mivilio.CRM.Data.View.View _userView)
        {
            // matches identifiers enclosed in square brackets
            Regex regEx = new Regex(@"(?>\[(?<id>.+)\])", RegexOptions.Compiled);
            MatchCollection regExResult = regEx.Matches(text);
            string param;
            foreach (Match varMatch in regExResult)
            {
                param = varMatch.Groups["id"].Value;
                // Skips an id that begins with an opening bracket or ends with a closing one, as
                // well as one already registered.
                if (!param.StartsWith("[") && !param.EndsWith("]")
                      && !_userView.Query.Parameters.Contains(param))
                    _userView.Query.Parameters.Add(new mivilio.CRM.Data.View.Parameter(param, typeof(string)));
            }
        }

        #region ValidOperatorsForProperty
        /// <summary>
        /// Chooses the operators offered for a property from its type flags: strings get all eight
        /// labels, numbers, decimals and dates get the six comparisons, and every other property
        /// only EQUAL and NOT EQUAL.
        /// </summary>
        private ArrayList GetPropertyValidOperators(CRMProperty property)
        {
            ArrayList values = new ArrayList();
            if (property.IsString)
            {
                values.Add("STARTS WITH");
                values.Add("EQUAL");
                values.Add("NOT EQUAL");
                values.Add("GREATER THAN");
                values.Add("LESS THAN");
                values.Add("GREATER OR EQUAL");
                values.Add("LESS OR EQUAL");
                values.Add("CONTAINS");
            }
            else if (property.IsNumber || property.IsDecimal || property.IsDateTime)
            {
                values.Add("EQUAL");
                values.Add("NOT EQUAL");
                values.Add("GREATER THAN");
                values.Add("LESS THAN");
                values.Add("GREATER OR EQUAL");
                values.Add("LESS OR EQUAL");
            }
            else // Boolean and Integer simple
            {
                values.Add("EQUAL");
                values.Add("NOT EQUAL");
            }
            return values;
        }
        #endregion

        #endregion

        #endregion

        #region Helper Methods

        private static string EscapeJavaScriptString(string value)
        {
            if (value == null)
                return string.Empty;
            StringBuilder sb = new StringBuilder(value.Length);
            foreach (char c in value)
            {
                if (char.IsLetterOrDigit(c) || c == ' ')
                    sb.Append(c);
                else
                    sb.AppendFormat("\\u{0:x4}", (int)c);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Builds a grid column from the combo's value, which Page_Load filled with boName.Key
        /// strings; the ref parameter is only read.
        /// </summary>
        private mivilio.CRM.Data.View.GridColumn _GetSelectedColumn(ref Telerik.WebControls.RadComboBox ddl)
        {
            try
            {
                mivilio.CRM.Data.View.GridColumn col = new mivilio.CRM.Data.View.GridColumn
                    (ddl.SelectedValue);
                return col;
            }
            catch (Exception ex) { throw ex; }
        }

        /// <summary>
        /// Pairs an order-by column with its direction; a blank direction falls back to ASC through
        /// GetDirection.
        /// </summary>
        private mivilio.CRM.Data.View.OrderByColumn _GetSelectedOrderBy(ref Telerik.WebControls.RadComboBox ddlColumn, ref Telerik.WebControls.RadComboBox ddlDirection)
        {
            try
            {
                mivilio.CRM.Data.View.OrderByColumn orderBy = new mivilio.CRM.Data.View.OrderByColumn();
                orderBy.Column = ddlColumn.SelectedValue;
                orderBy.OrderType = GetDirection(ddlDirection.SelectedValue);
                return orderBy;
            }
            catch (Exception ex) { throw ex; }
        }

        /// <summary>
        /// Turns one filter row into a Filter; the value is stored as raw text, bracketed parameter
        /// names included.
        /// </summary>
        private mivilio.CRM.Data.View.Filter BuildFilter(Telerik.WebControls.RadComboBox ddlColumn, Telerik.WebControls.RadComboBox ddlOperator, Telerik.WebControls.RadTextBox t)
        {
            try
            {
                mivilio.CRM.Data.View.Filter filter = new mivilio.CRM.Data.View.Filter();
                filter.Column = ddlColumn.SelectedValue;
                filter.Operator = GetOperator(ddlOperator.SelectedValue);
                filter.Value = t.Text;
                return filter;
            }
            catch (Exception ex) { throw ex; }
        }

        /// <summary>
        /// Loads the list of filtering Operators vaild for the type selected on column filter
        /// </summary>
        /// <param name="_ddlFilter">ComboBox of the Filtering Column</param>
        private void UpdateFilters(Telerik.WebControls.RadComboBox _ddlFilter)
        {
            // The row is found from the last character of the combo's ID; an ID ending in any
            // other character leaves both partners null and nothing is changed.
            Telerik.WebControls.RadComboBox _ddlOperator = null;
            Telerik.WebControls.RadTextBox _txtValue = null;
            if (_ddlFilter.ID.EndsWith("1"))
            {
                _ddlOperator = _ddlOperators1;
                _txtValue = _txtValue1;
            }
            else if (_ddlFilter.ID.EndsWith("2"))
            {
                _ddlOperator = _ddlOperators2;
                _txtValue = _txtValue2;
            }
            else if (_ddlFilter.ID.EndsWith("3"))
            {
                _ddlOperator = _ddlOperators3;
                _txtValue = _txtValue3;
            }
            else if (_ddlFilter.ID.EndsWith("4"))
            {
                _ddlOperator = _ddlOperators4;
                _txtValue = _txtValue4;
            }

            // Runs only when a row was found and a column is selected, so choosing the blank
            // column leaves the operator list as it was.
            if (_ddlOperator != null & _txtValue != null && _ddlFilter.SelectedValue.Trim().Length > 0)
            {
                // get BOType 
                string boType = ViewState["BOType"] as string;
                // The short type name is the part after the last dot, e.g. Ns.Sub.Account gives
                // Account; an unqualified name is used whole because LastIndexOf returns -1.
                string boName = boType.Substring(boType.LastIndexOf(".") + 1);

                // get available columns
                CRMPropertyCollection properties = this.MetaDataManager.FindPropertiesIncludingStatic(boName, boType);

                // get selected meta
                string st = _ddlFilter.SelectedValue.Substring(_ddlFilter.SelectedValue.IndexOf('.') + 1);
                // The selected value is cut after its first dot; a value without a dot has IndexOf
                // -1, so Substring(0) keeps it whole before it is compared with each FieldName.
                CRMProperty selected_property = null;
                // When several properties share the field name, the last one wins.
                foreach (CRMProperty prop in properties)
                    if (prop.FieldName.Equals(st))
                        selected_property = prop;
                // get available operators for this property, if none add default
                ArrayList availableOperators = new ArrayList();
                if (selected_property != null)
                {
                    availableOperators = GetPropertyValidOperators(selected_property);
                    // The blank item is added and the list sorted so it comes first at index 0,
                    // which Page_Load's FindItemIndexByValue > 0 test relies on.
                    availableOperators.Add(string.Empty);
                    availableOperators.Sort();
                    UIHelpers.LoadValuesInComboBox(_ddlOperator, availableOperators, string.Empty);
                }
                else
                {
                    availableOperators = GetOperators();
                    availableOperators.Add(string.Empty);
                    availableOperators.Sort();
                    UIHelpers.LoadValuesInComboBox(_ddlOperator, availableOperators, string.Empty);
                }
                // Any value typed for the previous column is discarded; callers that want to keep
                // a value must set it after this call, as Page_Load does.
                if (_txtValue.Text != "")
                    _txtValue.Text = "";
            }
        }
        #endregion Helper Methods

        #region Event Handlers

        private void Page_Init(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// Fills the editor on the first request and, on every request, wires the delete
        /// confirmation.
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e)
        {
            // Response.Redirect(string) ends the response, so an anonymous request gets none of
            // the loading below.
            if (!User.Identity.IsAuthenticated)
                Response.Redirect("./user/logon.aspx");
            
            // Controls are filled only on the first request; on postbacks their state returns from
            // view state, and reloading here would overwrite the user's choices.
            if (!IsPostBack)
            {
                // find and retrieve report data considered
                if (Request["bot"] != null & Request["bot"] != string.Empty)
                    this.ViewState["BOType"] = mivilio.CRM.Data.BusinessObject.GetBOType(Request["bot"]).FullName;
                // A report object is needed even for a new view, because its View supplies the
                // Grid, Where and OrderBy counts the loading code tests.
                mivilio.CRM.Data.View.Report review = new mivilio.CRM.Data.View.Report(User as ICRMUser);
                string id = Request["id"];
                if (id != null)
                {
                    // Kept in ViewState so save and delete act on the same report.
                    this.ViewState["ID"] = id;
                    review.Load(id);
                    _txtName.Text = review.DisplayName;
                    // A report with an owner is shown as visible to me only, one without an owner
                    // as shared with all users.
                    if (review.Owner != null)
                        _rdbMeOnly.Checked = true;
                    else
                        _rdbAllUsers.Checked = true;
                    // An existing report's type replaces any type taken from the bot value.
                    this.ViewState["BOType"] = review.BOType;
                    _lblCreateNew.Text = String.Format(Resources.GetString("AddEditViewPage._EditView.Text"), review.Name);
                }
                else
                {
                    _btnDelete.Visible = false;
                    _lblCreateNew.Text = Resources.GetString("AddEditViewPage._lblCreateNew.Text");
                }
                string boType = ViewState["BOType"] as string;
                string boName = boType.Substring(boType.LastIndexOf(".") + 1);

                // get available columns
                CRMPropertyCollection properties = MetaDataManager.FindPropertiesIncludingStatic(boName, boType);

                // save grid properties
                mivilio.CRM.Data.View.View _userView = review.View;
                // Keys are boName.Key, the form _GetSelectedColumn stores; SortedList.Add throws
                // if two grid properties produce the same key.
                SortedList viewColumns = new SortedList();
                foreach (CRMProperty prop in properties)
                    if (!(prop.IsReference && prop.IsCollection) && (prop.Scope == CRMPropertyScope.GridProperty))
                        viewColumns.Add(boName + "." + prop.Key, prop.DisplayName);

                // The empty key sorts first and gives every display combo a blank choice.
                viewColumns.Add(string.Empty, string.Empty);
                // Grid index is one above the combo number because Grid[0] holds the Action
                // column; a view with Action plus three columns has Count 4, so combos 1 to 3 get
                // Grid[1] to Grid[3] and combos 4 to 8 start blank.
                UIHelpers.LoadValuesInComboBox(_ddlDisplayColumn1, viewColumns, (_userView.Grid.Count > 1) ? _userView.Grid[1].BindTo : string.Empty);
                UIHelpers.LoadValuesInComboBox(_ddlDisplayColumn2, viewColumns, (_userView.Grid.Count > 2) ? _userView.Grid[2].BindTo : string.Empty);
                UIHelpers.LoadValuesInComboBox(_ddlDisplayColumn3, viewColumns, (_userView.Grid.Count > 3) ? _userView.Grid[3].BindTo : string.Empty);
                UIHelpers.LoadValuesInComboBox(_ddlDisplayColumn4, viewColumns, (_userView.Grid.Count > 4) ? _userView.Grid[4].BindTo : string.Empty);
                UIHelpers.LoadValuesInComboBox(_ddlDisplayColumn5, viewColumns, (_userView.Grid.Count > 5) ? _userView.Grid[5].BindTo : string.Empty);
                UIHelpers.LoadValuesInComboBox(_ddlDisplayColumn6, viewColumns, (_userView.Grid.Count > 6) ? _userView.Grid[6].BindTo : string.Empty);
                UIHelpers.LoadValuesInComboBox(_ddlDisplayColumn7, viewColumns, (_userView.Grid.Count > 7) ? _userView.Grid[7].BindTo : string.Empty);
                UIHelpers.LoadValuesInComboBox(_ddlDisplayColumn8, viewColumns, (_userView.Grid.Count > 8) ? _userView.Grid[8].BindTo : string.Empty);

                // save where properties
                SortedList queryColumns = new SortedList();
                // Filter and order-by combos use the field name as value, unlike the boName.Key
                // form of the display combos; properties with a blank field name are left out.
                foreach (CRMProperty prop in properties)
                    if (!(prop.IsReference && prop.IsCollection))
                        if (prop.FieldName != null && prop.FieldName.Trim().Length > 0)
                            queryColumns.Add(prop.FieldName, prop.DisplayName);

                queryColumns.Add(string.Empty, string.Empty);
                UIHelpers.LoadValuesInComboBox(_ddlFilterColumn1, queryColumns, (_userView.Query.Where.Count > 0) ? ((mivilio.CRM.Data.View.Filter)_userView.Query.Where[0]).Column : string.Empty);
                UIHelpers.LoadValuesInComboBox(_ddlFilterColumn2, queryColumns, (_userView.Query.Where.Count > 1) ? ((mivilio.CRM.Data.View.Filter)_userView.Query.Where[1]).Column : string.Empty);
                UIHelpers.LoadValuesInComboBox(_ddlFilterColumn3, queryColumns, (_userView.Query.Where.Count > 2) ? ((mivilio.CRM.Data.View.Filter)_userView.Query.Where[2]).Column : string.Empty);
                UIHelpers.LoadValuesInComboBox(_ddlFilterColumn4, queryColumns, (_userView.Query.Where.Count > 3) ? ((mivilio.CRM.Data.View.Filter)_userView.Query.Where[3]).Column : string.Empty);
                // A list holding only the blank item, loaded into operator combos whose row has no
                // column.
                ArrayList availableOperators = new ArrayList();
                availableOperators.Add(string.Empty);
                availableOperators.Sort();
                string selectedOperator = (_userView.Query.Where.Count > 0) ? GetOperator(_userView.Query.Where[0].Operator) : string.Empty;
                // With a column selected, UpdateFilters loads that column's operators, and the
                // stored operator is chosen only if found above index 0, the blank item.
                if (_ddlFilterColumn1.SelectedValue.Length > 0)
                {
                    UpdateFilters(_ddlFilterColumn1);
                    if (_ddlOperators1.FindItemIndexByValue(selectedOperator) > 0)
                        _ddlOperators1.SelectedValue = selectedOperator;
                }
                else
                    UIHelpers.LoadValuesInComboBox(_ddlOperators1, availableOperators, selectedOperator);
                selectedOperator = (_userView.Query.Where.Count > 1) ? GetOperator(_userView.Query.Where[1].Operator) : string.Empty;
                if (_ddlFilterColumn2.SelectedValue.Length > 0)
                {
                    UpdateFilters(_ddlFilterColumn2);
                    if (_ddlOperators2.FindItemIndexByValue(selectedOperator) > 0)
                        _ddlOperators2.SelectedValue = selectedOperator;
                }
                else
                    UIHelpers.LoadValuesInComboBox(_ddlOperators2, availableOperators, selectedOperator);
                selectedOperator = (_userView.Query.Where.Count > 2) ? GetOperator(_userView.Query.Where[2].Operator) : string.Empty;
                if (_ddlFilterColumn3.SelectedValue.Length > 0)
                {
                    UpdateFilters(_ddlFilterColumn3);
                    if (_ddlOperators3.FindItemIndexByValue(selectedOperator) > 0)
                        _ddlOperators3.SelectedValue = selectedOperator;
                }
                else
                    UIHelpers.LoadValuesInComboBox(_ddlOperators3, availableOperators, selectedOperator);
                selectedOperator = (_userView.Query.Where.Count > 3) ? GetOperator(_userView.Query.Where[3].Operator) : string.Empty;
                if (_ddlFilterColumn4.SelectedValue.Length > 0)
                {
                    UpdateFilters(_ddlFilterColumn4);
                    if (_ddlOperators4.FindItemIndexByValue(selectedOperator) > 0)
                        _ddlOperators4.SelectedValue = selectedOperator;
                }
                else
                    UIHelpers.LoadValuesInComboBox(_ddlOperators4, availableOperators, selectedOperator);

                // Values are filled after the operator steps because UpdateFilters empties the
                // value box; moving these lines above would blank every stored value.
                _txtValue1.Text = (_userView.Query.Where.Count > 0) ? ((mivilio.CRM.Data.View.Filter)_userView.Query.Where[0]).Value.ToString() : string.Empty;
                _txtValue2.Text = (_userView.Query.Where.Count > 1) ? ((mivilio.CRM.Data.View.Filter)_userView.Query.Where[1]).Value.ToString() : string.Empty;
                _txtValue3.Text = (_userView.Query.Where.Count > 2) ? ((mivilio.CRM.Data.View.Filter)_userView.Query.Where[2]).Value.ToString() : string.Empty;
                _txtValue4.Text = (_userView.Query.Where.Count > 3) ? ((mivilio.CRM.Data.View.Filter)_userView.Query.Where[3]).Value.ToString() : string.Empty;

                // save order by properties
                UIHelpers.LoadValuesInComboBox(_ddlOrderByColumn1, queryColumns, (_userView.Query.OrderBy.Count > 0) ? _userView.Query.OrderBy[0].Column : string.Empty);
                UIHelpers.LoadValuesInComboBox(_ddlOrderByColumn2, queryColumns, (_userView.Query.OrderBy.Count > 1) ? _userView.Query.OrderBy[1].Column : string.Empty);
                // Directions get the same blank-first ordering, so a row without an order shows an
                // empty direction.
                ArrayList directions = GetDirections();
                directions.Add(string.Empty);
                directions.Sort();
                UIHelpers.LoadValuesInComboBox(_ddlOrderByDirection1, directions, (_userView.Query.OrderBy.Count > 0) ? GetDirection(_userView.Query.OrderBy[0].OrderType) : string.Empty);
                UIHelpers.LoadValuesInComboBox(_ddlOrderByDirection2, directions, (_userView.Query.OrderBy.Count > 1) ? GetDirection(_userView.Query.OrderBy[1].OrderType) : string.Empty);

            }

            // Set on every request, postbacks included, so the confirm text uses the name
            // currently in the text box, escaped before it is formatted into the script.
            _btnDelete.Attributes.Add("onclick", "return window.confirm(" 
                + string.Format(Resources.GetString("DeleteButton.Confirm"), EscapeJavaScriptString(_txtName.Text)) + "); ");
        }

        #region ColumnFilterWhere

        /// <summary>
        /// Each filter column combo reloads its own row's operators on change; the four handlers
        /// differ only in the event they are wired to.
        /// </summary>
        private void _ddlFilterColumn1_SelectedIndexChanged(object o, Telerik.WebControls.RadComboBoxSelectedIndexChangedEventArgs e)
        {
            Telerik.WebControls.RadComboBox senderDdl = o as Telerik.WebControls.RadComboBox;
            UpdateFilters(senderDdl);
        }

        private void _ddlFilterColumn2_SelectedIndexChanged(object o, Telerik.WebControls.RadComboBoxSelectedIndexChangedEventArgs e)
        {
            Telerik.WebControls.RadComboBox senderDdl = o as Telerik.WebControls.RadComboBox;
            UpdateFilters(senderDdl);
        }

        private void _ddlFilterColumn3_SelectedIndexChanged(object o, Telerik.WebControls.RadComboBoxSelectedIndexChangedEventArgs e)
        {
            Telerik.WebControls.RadComboBox senderDdl = o as Telerik.WebControls.RadComboBox;
            UpdateFilters(senderDdl);
        }

        private void _ddlFilterColumn4_SelectedIndexChanged(object o, Telerik.WebControls.RadComboBoxSelectedIndexChangedEventArgs e)
        {
            Telerik.WebControls.RadComboBox senderDdl = o as Telerik.WebControls.RadComboBox;
            UpdateFilters(senderDdl);
        }

        #endregion

        #region Validators
        /// <summary>
        /// All available gridColumn can be selected for querying always single must be an option, so single cannot be storied on gridColumns.
        /// The only sourse of errors is trying to pick same column as gridColumns
        /// </summary>
        /// <param name="source"></param>
        /// <param name="args"></param>
        private void DisplayColumnsValidator(object source, System.Web.UI.WebControls.ServerValidateEventArgs args)
        {
            // Sums the surplus matches of all eight display combos; any positive total fails
            // validation.
            int Errors = 0;

            Errors += CheckDisplayColumnsDuplicate(ref _ddlDisplayColumn1);
            Errors += CheckDisplayColumnsDuplicate(ref _ddlDisplayColumn2);
            Errors += CheckDisplayColumnsDuplicate(ref _ddlDisplayColumn3);
            Errors += CheckDisplayColumnsDuplicate(ref _ddlDisplayColumn4);
            Errors += CheckDisplayColumnsDuplicate(ref _ddlDisplayColumn5);
            Errors += CheckDisplayColumnsDuplicate(ref _ddlDisplayColumn6);
            Errors += CheckDisplayColumnsDuplicate(ref _ddlDisplayColumn7);
            Errors += CheckDisplayColumnsDuplicate(ref _ddlDisplayColumn8);

            args.IsValid = (Errors <= 0);
        }

        /// <summary>
        /// Counts how many display combos hold the same non-empty value as this one, starting at -1
        /// to cancel the self-match: if combos 2 and 5 both hold Account.Name, checking combo 2
        /// gives -1 + 2 = 1, and the validator's total becomes 2.
        /// </summary>
        private int CheckDisplayColumnsDuplicate(ref Telerik.WebControls.RadComboBox ddl)
        {
            if (ddl.SelectedValue != string.Empty)
            {
                //One will always equal self: Any more that means duplication
                int same = -1;
                same += (ddl.SelectedValue == _ddlDisplayColumn1.SelectedValue) ? 1 : 0;
                same += (ddl.SelectedValue == _ddlDisplayColumn2.SelectedValue) ? 1 : 0;
                same += (ddl.SelectedValue == _ddlDisplayColumn3.SelectedValue) ? 1 : 0;
                same += (ddl.SelectedValue == _ddlDisplayColumn4.SelectedValue) ? 1 : 0;
                same += (ddl.SelectedValue == _ddlDisplayColumn5.SelectedValue) ? 1 : 0;
                same += (ddl.SelectedValue == _ddlDisplayColumn6.SelectedValue) ? 1 : 0;
                same += (ddl.SelectedValue == _ddlDisplayColumn7.SelectedValue) ? 1 : 0;
                same += (ddl.SelectedValue == _ddlDisplayColumn8.SelectedValue) ? 1 : 0;

                // A duplicate retargets the shared validator to this combo; a unique value removes
                // the combo's Style attribute.
                if (same > 0)
                    _DisplayColumnsValidator.ControlToValidate = ddl.ID;
                else
                    ddl.Attributes.Remove("Style");

                return same;
            }
            // Blank combos never count as duplicates, so any number of blank columns is allowed.
            return 0;
        }

        /// <summary>
        /// Valid when the two order-by columns differ or the first is blank; blank with blank
        /// passes, Name with Name fails.
        /// </summary>
        private void OrderBysValidator(object source, System.Web.UI.WebControls.ServerValidateEventArgs args)
        {
            args.IsValid = (_ddlOrderByColumn1.SelectedValue != _ddlOrderByColumn2.SelectedValue) || (_ddlOrderByColumn1.SelectedValue == string.Empty);
        }

        /// <summary>
        /// Each filter validator checks only its own row through CheckFilter.
        /// </summary>
        private void Filter1Validator(object source, System.Web.UI.WebControls.ServerValidateEventArgs args)
        {
            args.IsValid = CheckFilter(_ddlFilterColumn1, _ddlOperators1, _txtValue1);
        }

        private void Filter2Validator(object source, System.Web.UI.WebControls.ServerValidateEventArgs args)
        {
            args.IsValid = CheckFilter(_ddlFilterColumn2, _ddlOperators2, _txtValue2);
        }

        private void Filter3Validator(object source, System.Web.UI.WebControls.ServerValidateEventArgs args)
        {
            args.IsValid = CheckFilter(_ddlFilterColumn3, _ddlOperators3, _txtValue3);
        }

        private void Filter4Validator(object source, System.Web.UI.WebControls.ServerValidateEventArgs args)
        {
            args.IsValid = CheckFilter(_ddlFilterColumn4, _ddlOperators4, _txtValue4);
        }

        /// <summary>
        /// Checks that the value text parses as the column's data type; unselected columns always
        /// pass, the type key stays String when no field name matches, and keys other than int,
        /// datetime and boolean accept any text.
        /// </summary>
        private bool CheckFilter(Telerik.WebControls.RadComboBox _ddlFilterColumn, Telerik.WebControls.RadComboBox _ddlOperator, Telerik.WebControls.RadTextBox _txtValue)
        {
            if (_ddlFilterColumn.SelectedValue != string.Empty)
            {
                // get BOType 
                string boType = ViewState["BOType"] as string;
                string boName = boType.Substring(boType.LastIndexOf(".") + 1);

                // get Property of this FilterColumn and then DataType Key to be used to validate parse from string
                CRMMetaDataManager metaMds = new CRMMetaDataManager(User as ICRMUser);
                CRMPropertyCollection properties = metaMds.FindPropertiesIncludingStatic(boName, boType);
                string dataType = "String";
                foreach (CRMProperty selected_property in properties)
                    if (selected_property.FieldName == _ddlFilterColumn.SelectedValue)
                        dataType = selected_property.Datatype.Key;
                string text = _txtValue.Text;
                // [TODAY] and [THIS WEEK], in any letter case, are replaced by today's date for
                // the check only, so a date column accepts them while the box keeps the keyword.
                if (text.ToUpper() == "[TODAY]" || text.ToUpper() == "[THIS WEEK]")
                    text = DateTime.Today.ToString();

                try
                {
                    // Convert throws on text it cannot parse and the catch turns that into false:
                    // "12a" fails for an int column, and for a boolean "yes" fails while "0", "1",
                    // "true" and "FALSE" pass.
                    switch (dataType)
                    {
                        case "int":
                            int i = 0;
                            i = Convert.ToInt32(text);
                            break;
                        case "datetime":
                            DateTime d = Convert.ToDateTime(text);
                            break;
                        case "boolean":
                            if (text != "0" && text != "1" && text.ToUpper() != "TRUE" && text.ToUpper() != "FALSE")
                                throw new Exception("Not a valid boolean");
                            break;
                    }
                }
                catch (Exception e)
                {
                    string exceptionMsg = e.Message;
                    return false;
                }
                return true;
            }
            return true;
        }

        /// <summary>
        /// Valid when at least one of the eight display combos has a value; with all blank the view
        /// would hold only the Action column.
        /// </summary>
        private void DisplayColumnsRequiredValidator(object source, System.Web.UI.WebControls.ServerValidateEventArgs args)
        {
            //at least one checkbox must be checked, DisplayColumns
            args.IsValid = !(
                    _ddlDisplayColumn1.SelectedValue == string.Empty &&
                    _ddlDisplayColumn2.SelectedValue == string.Empty &&
                    _ddlDisplayColumn3.SelectedValue == string.Empty &&
                    _ddlDisplayColumn3.SelectedValue == string.Empty &&
                    _ddlDisplayColumn4.SelectedValue == string.Empty &&
                    _ddlDisplayColumn5.SelectedValue == string.Empty &&
                    _ddlDisplayColumn6.SelectedValue == string.Empty &&
                    _ddlDisplayColumn7.SelectedValue == string.Empty
                ) || !(
                    _ddlDisplayColumn8.SelectedValue == string.Empty
                );
        }

        /// <summary>
        /// Formats the message with the chosen column's display text before deciding validity;
        /// invalid only when a column is chosen without a direction.
        /// </summary>
        private void _OrderByDirectionValidator1_ServerValidate(object source, System.Web.UI.WebControls.ServerValidateEventArgs args)
        {
            _OrderByDirectionValidator1.ErrorMessage = string.Format(Resources.GetString("AddEditViewPage._OrderByDirectionValidator1.ErrorMessage"), _ddlOrderByColumn1.SelectedItem.Text);

            args.IsValid = !( //Must select and order a column that was selected from columns list
                _ddlOrderByColumn1.SelectedValue != string.Empty &&
                _ddlOrderByDirection1.SelectedValue == string.Empty
            );
        }

        /// <summary>
        /// Same check for the second order-by row.
        /// </summary>
        private void _OrderByDirectionValidator2_ServerValidate(object source, System.Web.UI.WebControls.ServerValidateEventArgs args)
        {
            _OrderByDirectionValidator2.ErrorMessage = string.Format(Resources.GetString("AddEditViewPage._OrderByDirectionValidator2.ErrorMessage"), _ddlOrderByColumn2.SelectedItem.Text);

            args.IsValid = !( //Must select and order a column that was selected from columns list
                _ddlOrderByColumn2.SelectedValue != string.Empty &&
                _ddlOrderByDirection2.SelectedValue == string.Empty
            );
        }
        #endregion Validators

        /// <summary>
        /// Runs the validators through ValidatePage, then rebuilds the report from the controls;
        /// Grid, Where, Parameters and OrderBy are cleared before refilling, so each save replaces
        /// the stored definition instead of merging with it.
        /// </summary>
        private void _btnSave_Click(object sender, System.EventArgs e)
        {
            ValidatePage(_errControl);
            if (IsValid)
            {
                
                // build query Review
                mivilio.CRM.Data.View.Report review;
                review = new mivilio.CRM.Data.View.Report(User as ICRMUser);
                // With an id the stored report is loaded first, so fields not set here keep their
                // saved values.
                if (ViewState["ID"] != null)
                    review.Load((string)ViewState["ID"]);
                
                // add flags
                review.View.Grid.ShowHeader = true;
                review.View.Grid.ShowDeleteMenu = true;
                review.View.Grid.ShowExportMenu = true;
                review.View.Grid.ShowPager = true;

                review.BOType = ViewState["BOType"] as string;
                //Edited report are only under Main Work Area so always under false
                review.IsDataReport = false;
                review.Name = _txtName.Text.Trim();
                // Me only stores the current user as owner; all users stores null, which Page_Load
                // reads back as shared.
                if (_rdbMeOnly.Checked)
                    review.Owner = User as ICRMUser;
                else
                    review.Owner = null;

                // userView building pieces               
                mivilio.CRM.Data.View.View _userView = review.View;

                #region GridBuilding

                // The Action column goes in first, which is why Page_Load reads display columns
                // from Grid[1].
                review.View.Grid.Clear();
                review.View.Grid.Add(new mivilio.CRM.Data.View.GridColumn("Action", "Header.Action", mivilio.CRM.Data.View.GridColumnType.MenuSelect, "Select|Edit|Delete"));
                // Blank combos are skipped, so gaps close up: columns chosen only in combos 2 and
                // 5 are saved as Grid[1] and Grid[2] and reload into combos 1 and 2.
                if (_ddlDisplayColumn1.SelectedValue != string.Empty)
                    _userView.Grid.Add(_GetSelectedColumn(ref _ddlDisplayColumn1));
                if (_ddlDisplayColumn2.SelectedValue != string.Empty)
                    _userView.Grid.Add(_GetSelectedColumn(ref _ddlDisplayColumn2));
                if (_ddlDisplayColumn3.SelectedValue != string.Empty)
                    _userView.Grid.Add(_GetSelectedColumn(ref _ddlDisplayColumn3));
                if (_ddlDisplayColumn4.SelectedValue != string.Empty)
                    _userView.Grid.Add(_GetSelectedColumn(ref _ddlDisplayColumn4));
                if (_ddlDisplayColumn5.SelectedValue != string.Empty)
                    _userView.Grid.Add(_GetSelectedColumn(ref _ddlDisplayColumn5));
                if (_ddlDisplayColumn6.SelectedValue != string.Empty)
                    _userView.Grid.Add(_GetSelectedColumn(ref _ddlDisplayColumn6));
                if (_ddlDisplayColumn7.SelectedValue != string.Empty)
                    _userView.Grid.Add(_GetSelectedColumn(ref _ddlDisplayColumn7));
                if (_ddlDisplayColumn8.SelectedValue != string.Empty)
                    _userView.Grid.Add(_GetSelectedColumn(ref _ddlDisplayColumn8));
                #endregion
                #region QueryBuilding
                _userView.Query.Where.Clear();
                // Parameters are cleared with the filters because CreateParameters rebuilds them
                // from the current filter values.
                _userView.Query.Parameters.Clear();

                // A filter row counts only when its column is chosen; a row with a value but no
                // column is dropped, and later rows move up in Where.
                if (_ddlFilterColumn1.SelectedValue != string.Empty)
                {
                    _userView.Query.Where.Add(BuildFilter(_ddlFilterColumn1, _ddlOperators1, _txtValue1));
                    CreateParameters(_txtValue1.Text, _userView);
                }
                if (_ddlFilterColumn2.SelectedValue != string.Empty)
                {
                    _userView.Query.Where.Add(BuildFilter(_ddlFilterColumn2, _ddlOperators2, _txtValue2));
                    CreateParameters(_txtValue2.Text, _userView);
                }
                if (_ddlFilterColumn3.SelectedValue != string.Empty)
                {
                    _userView.Query.Where.Add(BuildFilter(_ddlFilterColumn3, _ddlOperators3, _txtValue3));
                    CreateParameters(_txtValue3.Text, _userView);
                }
                if (_ddlFilterColumn4.SelectedValue != string.Empty)
                {
                    _userView.Query.Where.Add(BuildFilter(_ddlFilterColumn4, _ddlOperators4, _txtValue4));
                    CreateParameters(_txtValue4.Text, _userView);
                }
                
                // Only order-by rows with a column are saved, each with the direction from its
                // partner combo.
                _userView.Query.OrderBy.Clear();
                if (_ddlOrderByColumn1.SelectedValue != string.Empty)
                    _userView.Query.OrderBy.Add(_GetSelectedOrderBy(ref _ddlOrderByColumn1, ref _ddlOrderByDirection1));
                if (_ddlOrderByColumn2.SelectedValue != string.Empty)
                    _userView.Query.OrderBy.Add(_GetSelectedOrderBy(ref _ddlOrderByColumn2, ref _ddlOrderByDirection2));

                #endregion QueryBuilding 

                try
                {
                    // On InvalidVersionException the page stays open with an error built from the
                    // report name and this URL instead of navigating away.
                    review.SaveOwnerReport();
                }
                catch (mivilio.CRM.Data.Exceptions.InvalidVersionException)
                {
                    _errControl.Errors.Add(new ErrorMessage(string.Format(Resources.GetString("ErrorMessage.VersionAltered.Text"), review.Name, Request.Url)));
                    return;
                }
                // Navigation happens only after a successful save.
                goToLastPage("~/default.aspx");
            }

        }

        /// <summary>
        /// Leaves through goToLastPage without touching the report.
        /// </summary>
        private void _btnCancel_Click(object sender, System.EventArgs e)
        {
            goToLastPage("~/default.aspx");
        }

        /// <summary>
        /// Deletes the report whose id is in ViewState; the button is hidden on new views, which
        /// have no id.
        /// </summary>
        private void _btnDelete_Click(object sender, System.EventArgs e)
        {
            mivilio.CRM.Data.View.Report.Remove(User as ICRMUser, ViewState["ID"] as string);
            Response.Redirect("~/default.aspx");
        }

        #endregion Event Handlers

        #region Web Form Designer generated code
        /// <summary>
        /// InitializeComponent must run before base.OnInit, because base.OnInit raises Init and the
        /// Init, Load, click and validator handlers are attached only inside InitializeComponent.
        /// </summary>
        override protected void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        ///		Required method for Designer support - do not modify
        ///		the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this._DisplayColumnsRequiredValidator.ServerValidate += new System.Web.UI.WebControls.ServerValidateEventHandler(this.DisplayColumnsRequiredValidator);
            this._DisplayColumnsValidator.ServerValidate += new System.Web.UI.WebControls.ServerValidateEventHandler(this.DisplayColumnsValidator);            
            this._ddlFilterColumn1.SelectedIndexChanged += new Telerik.WebControls.RadComboBoxSelectedIndexChangedEventHandler(this._ddlFilterColumn1_SelectedIndexChanged);
            this._Filter1Validator.ServerValidate += new System.Web.UI.WebControls.ServerValidateEventHandler(this.Filter1Validator);
            this._ddlFilterColumn2.SelectedIndexChanged += new Telerik.WebControls.RadComboBoxSelectedIndexChangedEventHandler(this._ddlFilterColumn2_SelectedIndexChanged);
            this._Filter2Validator.ServerValidate += new System.Web.UI.WebControls.ServerValidateEventHandler(this.Filter2Validator);
            this._ddlFilterColumn3.SelectedIndexChanged += new Telerik.WebControls.RadComboBoxSelectedIndexChangedEventHandler(this._ddlFilterColumn3_SelectedIndexChanged);
            this._Filter3Validator.ServerValidate += new System.Web.UI.WebControls.ServerValidateEventHandler(this.Filter3Validator);
            this._ddlFilterColumn4.SelectedIndexChanged += new Telerik.WebControls.RadComboBoxSelectedIndexChangedEventHandler(this._ddlFilterColumn4_SelectedIndexChanged);
            this._Filter4Validator.ServerValidate += new System.Web.UI.WebControls.ServerValidateEventHandler(this.Filter4Validator);
            this._OrderBysValidator.ServerValidate += new System.Web.UI.WebControls.ServerValidateEventHandler(this.OrderBysValidator);
            this._OrderByDirectionValidator1.ServerValidate += new System.Web.UI.WebControls.ServerValidateEventHandler(this._OrderByDirectionValidator1_ServerValidate);
            this._OrderByDirectionValidator2.ServerValidate += new System.Web.UI.WebControls.ServerValidateEventHandler(this._OrderByDirectionValidator2_ServerValidate);
            this._btnSave.Click += new System.EventHandler(this._btnSave_Click);
            this._btnDelete.Click += new System.EventHandler(this._btnDelete_Click);
            this._btnCancel.Click += new System.EventHandler(this._btnCancel_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.Page_Init);
        }
        #endregion
        #region Page overrides

        /// <summary>
        /// Reads the user from the page as an alsaLixPage and caches it; as gives null when that
        /// user is not an ICRMUser, and a null result is looked up again on the next access.
        /// </summary>
        protected ICRMUser User
        {
            get
            {
                if (_user == null)
                    _user = ((alsaLixPage)Page).User as ICRMUser;
                return _user;
            }
        }

        /// <summary>
        /// Created lazily for the current user and reused within the request; Page_Load and
        /// UpdateFilters share it.
        /// </summary>
        protected CRMMetaDataManager MetaDataManager
        {
            get
            {
                if (_mdManager == null)
                    _mdManager = new CRMMetaDataManager(User as ICRMUser);
                return _mdManager;
            }
        }

        #endregion
    }
}
