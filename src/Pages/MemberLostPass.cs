/*
 * Password recovery in three browser steps: email, security answer, then new password. The first
 * two steps use client callbacks. RaiseCallbackEvent decodes the argument and splits it on
 * newlines: one part goes to EmailChk, which returns the stored question, and two parts go to
 * AnswerChk, which returns "True" on a match. Both leave their result in returnValue for
 * GetCallbackResult. Only the final button posts the form, and NewPassBtn_Click rechecks email and
 * answer before saving the encrypted password, setting cookies and redirecting home.
 */
using System;
using System.Web;

namespace DaldeZo.Pages
{
	///<summary>
	///网站找回密码页
	///</summary>
    public class MemberLostPass : BasePage, System.Web.UI.ICallbackEventHandler, System.Web.SessionState.IRequiresSessionState
    {
		///<summary>
		///安全问题答案
		///</summary>
		protected System.Web.UI.WebControls.TextBox AnswerTxt;

		///<summary>
		///版权信息控件
		///</summary>
		protected System.Web.UI.UserControl UC_CopyRight;

		///<summary>
		///数据读取接口
		///</summary>
		private System.Data.IDataReader DataReader;

		///<summary>
		///邮件地址
		///</summary>
		protected System.Web.UI.WebControls.TextBox EmailTxt;

		///<summary>
		///新密码提交按钮
		///</summary>
		protected System.Web.UI.WebControls.Button NewPassBtn;

		///<summary>
		///网站找回密码页表单
		///</summary>
		protected System.Web.UI.HtmlControls.HtmlForm NewPassForm;

		///<summary>
		///新密码
		///</summary>
		protected System.Web.UI.WebControls.TextBox NewPassTxt;

		///<summary>
		///安全问题
		///</summary>
		protected System.Web.UI.WebControls.Label QuestionLbl;

		///<summary>
		///返回值
		///</summary>
		private string returnValue;

		///<summary>
		///信息导航控件
		///</summary>
		protected System.Web.UI.UserControl UC_NavigateList;

		///<summary>
		///核对安全提示答案的回调数据处理方法
		///</summary>
		///<param name="arg">信息数组</param>
		private void AnswerChk(string[] arg)
		{
			// Both the email and the answer must match the same row. Any such row gives "True"; no
			// match gives an empty string.
			DataReader = DaldeZo.Data.OleDbHelper.ExecuteReader("Select Memberid From Member Where Email='" + DaldeZo.Function.TextFormat.InString(arg[0]) + "' And Answer='" + DaldeZo.Function.TextFormat.InString(arg[1]) + "'");
			if (DataReader.Read())
				returnValue = "True";
			else
				returnValue = string.Empty;
			DataReader.Close();
		}

		///<summary>
		///载入数据
		///</summary>
		private void DataLoad()
        {
	        // ExecuteValidate chooses the step by whether the question label is still empty. The
	        // email step sends the email text as typed, and the answer step sends "email\nanswer"
	        // escaped, matching the split in RaiseCallbackEvent. ReceiveServerData treats an empty
	        // result as failure and writes an error text into the field.
	        string CallTheServer = @"
var EmailTxt = document.all ? document.all['EmailTxt'] : document.getElementById('EmailTxt');
var EmailBtn = document.all ? document.all['EmailBtn'] : document.getElementById('EmailBtn');
var QuestionLbl = document.all ? document.all['QuestionLbl'] : document.getElementById('QuestionLbl');
var AnswerTxt = document.all ? document.all['AnswerTxt'] : document.getElementById('AnswerTxt');
var AnswerBtn = document.all ? document.all['AnswerBtn'] : document.getElementById('AnswerBtn');
var NewPassTxt = document.all ? document.all['NewPassTxt'] : document.getElementById('NewPassTxt');
var NewPassBtn = document.all ? document.all['NewPassBtn'] : document.getElementById('NewPassBtn');

String.prototype.Trim = function() {
	return this.replace(/(^\s*)|(\s*$)/g, '');
}
function ExecuteValidate() {
	if (EmailTxt.value.Trim() != '' && QuestionLbl.innerText.Trim() == '') {
		EmailTxt.disabled = EmailBtn.disabled = true;
		var arg = escape(EmailTxt.value);
		CallTheServer(EmailTxt.value);
	} else if (AnswerTxt.value.Trim() != '') {
		AnswerTxt.disabled = AnswerBtn.disabled = true;
		var arg = EmailTxt.value + '\n'+ AnswerTxt.value;
		arg = escape(arg);
		CallTheServer(arg);
	}
}
function ReceiveServerData(arg) {
	if (AnswerTxt.value == '') {
		if (arg != '') {
			QuestionLbl.innerText = arg + '：';
			AnswerTxt.disabled = AnswerBtn.disabled = false;
            EmailPlH.Visible = false;
            QuestionPlH.Visible = true;
		} else {
			EmailTxt.disabled = EmailBtn.disabled = false;
			EmailTxt.value = '邮箱地址错误';
		}
	} else {
		if (arg != '') {
			NewPassTxt.disabled = NewPassBtn.disabled = false;
            QuestionPlH.Visible = false;
            PassWordPlH.Visible = true;
		} else {
			AnswerBtn.disabled = AnswerTxt.disabled = false;
			AnswerTxt.value = '问题回答错误';
		}
	}
}
function CallTheServer(arg) {
	" + ClientScript.GetCallbackEventReference(this, "arg", "ReceiveServerData", null) + @";
}
";
	        // The final true wraps the script in script tags. The script is registered only on the
	        // first request.
	        ClientScript.RegisterStartupScript(this.GetType(), "CallTheServer", CallTheServer, true);
            
			Header.Title = ApplicationInfo.ApplicationName + " - 找回密码";
            HeaderTextInfo HeaderTextInfo = new HeaderTextInfo();
			HeaderTextInfo.DefaultStyle = Common.ConfigInfo.StyleSheet;
			HeaderTextInfo.GetDefaultHeader(this, null);
		
			// These controls start disabled and the callback script enables them. View state is
			// off for them, so on postback they come back enabled and their posted text is read.
			NewPassBtn.Enabled = false;
			AnswerTxt.Enabled = false;
			NewPassTxt.Enabled = false;
			// Clearing a box on focus also wipes any error text the script wrote into it.
			EmailTxt.Attributes["onfocus"]  = "value=''";
			AnswerTxt.Attributes["onfocus"]  = "value=''";
			// A blank password cancels the submit. The first click changes the caption, and a
			// second click disables the button.
			NewPassBtn.OnClientClick = @"if (NewPassTxt.value.Trim() == '') return false; else if (this.value == '请稍候……') this.disabled = true; else this.value = '请稍候……';";
			// Browsers do not post disabled fields, so the email and answer boxes are re-enabled
			// before submit; the click handler needs their text.
			NewPassForm.Attributes["onsubmit"] = "EmailTxt.disabled = AnswerTxt.disabled = false;";
			EmailTxt.EnableViewState = false;
			QuestionLbl.EnableViewState = false;
			AnswerTxt.EnableViewState = false;
			NewPassTxt.EnableViewState = false;
			NewPassBtn.EnableViewState = false;
		}

		///<summary>
		///核对邮件地址的回调数据处理方法
		///</summary>
		///<param name="eventArgument">客户端参数</param>
		private void EmailChk(string eventArgument)
		{
			// An empty result tells the script the email is unknown, so an account with an empty
			// stored question also looks unknown. A DBNull question throws in GetString, and the
			// callback's catch turns that into an empty result.
			DataReader = DaldeZo.Data.OleDbHelper.ExecuteReader("Select Question From Member Where Email='" + DaldeZo.Function.TextFormat.InString(eventArgument) +  "'");
			if (DataReader.Read())
			{
				returnValue = DataReader.GetString(0);
				DataReader.Close();
				return;
			}
			else
				returnValue = string.Empty;
			DataReader.Close();
		}

		///<summary>
		///返回数据到客户端
		///</summary>
		///<returns>数据</returns>
		public string GetCallbackResult()
        {
            // This is null if RaiseCallbackEvent returned early on an empty argument.
            return returnValue;
        }

		///<summary>
		///新密码提交按钮的Click服务器事件处理方法
		///</summary>
		///<param name="sender">引发事件的对象</param>
		///<param name="e">与事件关联的参数</param>
		protected void NewPassBtn_Click(object sender, System.EventArgs e)
		{
			// The email and answer are checked again on the server, so the final step does not
			// depend on the callbacks having succeeded. With no match, nothing changes and the
			// visitor is still sent home.
			DataReader = DaldeZo.Data.OleDbHelper.ExecuteReader("Select MemberName From Member Where Email='" + DaldeZo.Function.TextFormat.InString(EmailTxt.Text) + "' And Answer='" + DaldeZo.Function.TextFormat.InString(AnswerTxt.Text) + "'");
			if (DataReader.Read())
			{
				string MemberName = DataReader.GetString(0);
				DataReader.Close();
				// The same encrypted value is stored in Member and written to the MemberPass
				// cookie.
				string MemberPassword = DaldeZo.Function.TextFormat.EncryptPassWord(NewPassTxt.Text);
				// LogTimes and LastLog are also updated, so the password change counts as a login.
				DaldeZo.Data.OleDbHelper.ExecuteNonQuery("Update Member Set MemberPass='" + MemberPassword + "',LogTimes=LogTimes+1,LastLog=Now() Where MemberName='" + DaldeZo.Function.TextFormat.InString(MemberName) + "'");
				Response.Cookies["MemberName"].Value = MemberName;
				Response.Cookies["MemberPass"].Value = MemberPassword;
			}
			DataReader.Close();
			Response.Redirect("index.aspx");
		}

		///<summary>
		///Page对象Load事件处理方法
		///</summary>
		///<param name="sender">引发事件的对象</param>
		///<param name="e">事件参数</param>
		protected void Page_Load(object sender, System.EventArgs e)
		{
			if (!Page.IsPostBack)
            {
                DataLoad();
            }
		}

		///<summary>
		///处理来自客户端的回调事件
		///</summary>
		///<param name="eventArgument">客户端参数</param>
		public void RaiseCallbackEvent(string eventArgument)
        {
			try
			{
				eventArgument = DaldeZo.Function.TextFormat.InMultiLine(Server.UrlDecode(eventArgument), false);
				if (eventArgument == string.Empty) return;
				string[] contentArr = eventArgument.Split('\n');
				if (contentArr.Length == 1)
					EmailChk(eventArgument);
				else if (contentArr.Length == 2)
					AnswerChk(contentArr);
			}
			catch
			{
				returnValue = string.Empty;
			}
		}
	}
}
