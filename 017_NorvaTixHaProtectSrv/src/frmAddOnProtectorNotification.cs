/*
 * A dialog where an operator writes a notification and sends it to the recipients listed in a
 * grid, through a remote notification server reached over a socket. Init must run before Send is
 * clicked, because it supplies the grid and the settings object that every later step reads.
 * btnSend_Click validates the input and checks the status of the last logged message. It then
 * deletes the recipient file, has SetupRecipientList rewrite it from the grid, and calls
 * DispatchMessage. DispatchMessage sends the request, reads back a notification ID and status, and
 * appends them as a log row, which the next send checks. Progress and errors build up in
 * txtStatus.
 */
using Obvebex.Common;
using Obvebex.Common.Core;
using Obvebex.DataAccess;
using Obvebex.HaTools;
using NorvaTix.HaProtectSrv;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace NorvaTix.HaProtectSrv;

internal class frmAddOnProtectorNotification : Form
{
	private const int EM_SCROLLCARET = 183;

	/// <summary>
	/// Grid of recipients: one row per person, with columns found by matching header labels to the
	/// field names held in m_oProtectInfo. It is null until Init sets it.
	/// </summary>
	private FarPoint.Win.Spread.FpSpread m_UserSpread;

	/// <summary>
	/// Settings used throughout: grid column names, recipient file path, server and port, list
	/// number, user class, mailbox and security code. btnSend_Click dereferences it outside any try
	/// block, so Init must come first.
	/// </summary>
	private CHaProtectInfo m_oProtectInfo;

	public ToolTip ToolTip1;

	private System.ComponentModel.IContainer components;

	public TextBox txtDescription;

	public TextBox txtStatus;

	public CheckBox chkPager;

	public CheckBox chkFax;

	public CheckBox chkEmail;

	public CheckBox chkCall;

	public GroupBox Frame1;

	public Button btnCancel;

	public Button btnSend;

	public TextBox txtMessage;

	public Label Label4;

	public Label lblStatus;

	public Label Label1;

	[DebuggerNonUserCode]
	public frmAddOnProtectorNotification()
	{
		InitializeComponent();
	}

	[DebuggerNonUserCode]
	protected override void Dispose(bool Disposing)
	{
		if (Disposing && components != null)
		{
			components.Dispose();
		}
		base.Dispose(Disposing);
	}

	[DebuggerStepThrough]
	private void InitializeComponent()
	{
		components = new Container();
		ComponentResourceManager resources = new ComponentResourceManager(typeof(frmAddOnProtectorNotification));
		ToolTip1 = new ToolTip(components);
		txtDescription = new TextBox();
		txtStatus = new TextBox();
		Frame1 = new GroupBox();
		chkPager = new CheckBox();
		chkFax = new CheckBox();
		chkEmail = new CheckBox();
		chkCall = new CheckBox();
		btnCancel = new Button();
		btnSend = new Button();
		txtMessage = new TextBox();
		Label4 = new Label();
		lblStatus = new Label();
		Label1 = new Label();
		Frame1.SuspendLayout();
		SuspendLayout();
		txtDescription.AcceptsReturn = true;
		txtDescription.BackColor = SystemColors.Window;
		txtDescription.Cursor = Cursors.IBeam;
		resources.ApplyResources(txtDescription, "txtDescription");
		txtDescription.ForeColor = SystemColors.WindowText;
		txtDescription.Name = "txtDescription";
		txtStatus.AcceptsReturn = true;
		txtStatus.BackColor = SystemColors.Info;
		txtStatus.Cursor = Cursors.IBeam;
		resources.ApplyResources(txtStatus, "txtStatus");
		txtStatus.ForeColor = SystemColors.WindowText;
		txtStatus.Name = "txtStatus";
		txtStatus.ReadOnly = true;
		txtStatus.TextChanged += txtStatus_TextChanged;
		Frame1.BackColor = SystemColors.Control;
		Frame1.Controls.Add(chkPager);
		Frame1.Controls.Add(chkFax);
		Frame1.Controls.Add(chkEmail);
		Frame1.Controls.Add(chkCall);
		Frame1.FlatStyle = FlatStyle.System;
		resources.ApplyResources(Frame1, "Frame1");
		Frame1.ForeColor = SystemColors.ControlText;
		Frame1.Name = "Frame1";
		Frame1.TabStop = false;
		chkPager.BackColor = SystemColors.Control;
		chkPager.Cursor = Cursors.Default;
		resources.ApplyResources(chkPager, "chkPager");
		chkPager.ForeColor = SystemColors.ControlText;
		chkPager.Name = "chkPager";
		chkPager.UseVisualStyleBackColor = false;
		chkFax.BackColor = SystemColors.Control;
		chkFax.Cursor = Cursors.Default;
		resources.ApplyResources(chkFax, "chkFax");
		chkFax.ForeColor = SystemColors.ControlText;
		chkFax.Name = "chkFax";
		chkFax.UseVisualStyleBackColor = false;
		chkEmail.BackColor = SystemColors.Control;
		chkEmail.Cursor = Cursors.Default;
		resources.ApplyResources(chkEmail, "chkEmail");
		chkEmail.ForeColor = SystemColors.ControlText;
		chkEmail.Name = "chkEmail";
		chkEmail.UseVisualStyleBackColor = false;
		chkCall.BackColor = SystemColors.Control;
		chkCall.Cursor = Cursors.Default;
		resources.ApplyResources(chkCall, "chkCall");
		chkCall.ForeColor = SystemColors.ControlText;
		chkCall.Name = "chkCall";
		chkCall.UseVisualStyleBackColor = false;
		btnCancel.BackColor = SystemColors.Control;
		btnCancel.Cursor = Cursors.Default;
		resources.ApplyResources(btnCancel, "btnCancel");
		btnCancel.ForeColor = SystemColors.ControlText;
		btnCancel.Name = "btnCancel";
		btnCancel.UseVisualStyleBackColor = false;
		btnCancel.Click += btnCancel_Click;
		btnSend.BackColor = SystemColors.Control;
		btnSend.Cursor = Cursors.Default;
		resources.ApplyResources(btnSend, "btnSend");
		btnSend.ForeColor = SystemColors.ControlText;
		btnSend.Name = "btnSend";
		btnSend.UseVisualStyleBackColor = false;
		btnSend.Click += btnSend_Click;
		txtMessage.AcceptsReturn = true;
		txtMessage.BackColor = SystemColors.Window;
		txtMessage.Cursor = Cursors.IBeam;
		resources.ApplyResources(txtMessage, "txtMessage");
		txtMessage.ForeColor = SystemColors.WindowText;
		txtMessage.Name = "txtMessage";
		Label4.BackColor = SystemColors.Control;
		Label4.Cursor = Cursors.Default;
		resources.ApplyResources(Label4, "Label4");
		Label4.ForeColor = SystemColors.ControlText;
		Label4.Name = "Label4";
		lblStatus.BackColor = SystemColors.Control;
		lblStatus.Cursor = Cursors.Default;
		resources.ApplyResources(lblStatus, "lblStatus");
		lblStatus.ForeColor = SystemColors.ControlText;
		lblStatus.Name = "lblStatus";
		Label1.BackColor = SystemColors.Control;
		Label1.Cursor = Cursors.Default;
		resources.ApplyResources(Label1, "Label1");
		Label1.ForeColor = SystemColors.ControlText;
		Label1.Name = "Label1";
		resources.ApplyResources(this, "$this");
		AutoScaleMode = AutoScaleMode.Font;
		BackColor = SystemColors.Control;
		Controls.Add(txtDescription);
		Controls.Add(txtStatus);
		Controls.Add(Frame1);
		Controls.Add(btnCancel);
		Controls.Add(btnSend);
		Controls.Add(txtMessage);
		Controls.Add(Label4);
		Controls.Add(lblStatus);
		Controls.Add(Label1);
		Cursor = Cursors.Default;
		FormBorderStyle = FormBorderStyle.FixedDialog;
		MaximizeBox = false;
		MinimizeBox = false;
		Name = "frmAddOnProtectorNotification";
		ShowInTaskbar = false;
		Frame1.ResumeLayout(false);
		ResumeLayout(false);
		PerformLayout();
	}

	/// <summary>
	/// Only stores the two references; it returns true in every case.
	/// </summary>
	public bool Init(FarPoint.Win.Spread.FpSpread spd, CHaProtectInfo oProtectInfo)
	{
		m_UserSpread = spd;
		m_oProtectInfo = oProtectInfo;
		return true;
	}

	public void btnCancel_Click(object eventSender, EventArgs eventArgs)
	{
		Close();
	}

	/// <summary>
	/// Checks run in a fixed order and each failure shows its own message and stops: description,
	/// message text, at least one channel, log table readable, previous message acknowledged. Only
	/// then are the file and network steps run.
	/// </summary>
	public void btnSend_Click(object eventSender, EventArgs eventArgs)
	{
		CHaWinAPI cHaWinAPI = new CHaWinAPI();
		// Trimming makes whitespace-only input count as empty.
		if (txtDescription.Text.Trim() == "")
		{
			CMsgSrv.SysMsg(Properties.Resources.STR_PLEASE_ENTER_MESSAGE_DESCRIPTION, CHaMsgInfo.MsgType.GetInputFromOperator, CHaMsgInfo.MsgPlace.ScreenAndLogFile, MsgBoxStyle.ApplicationModal, false, true, "");
			return;
		}
		if (txtMessage.Text.Trim() == "")
		{
			CMsgSrv.SysMsg(Properties.Resources.STR_PLEASE_ENTER_MESSAGE, CHaMsgInfo.MsgType.GetInputFromOperator, CHaMsgInfo.MsgPlace.ScreenAndLogFile, MsgBoxStyle.ApplicationModal, false, true, "");
			return;
		}
		bool sendCall = chkCall.CheckState == CheckState.Checked;
		bool sendEmail = chkEmail.CheckState == CheckState.Checked;
		bool sendFax = chkFax.CheckState == CheckState.Checked;
		bool sendPager = chkPager.CheckState == CheckState.Checked;
		if (!sendCall && !sendEmail && !sendFax && !sendPager)
		{
			CMsgSrv.SysMsg(Properties.Resources.STR_PLEASE_CHECK_AT_LEAST_ONE_DELIVERY, CHaMsgInfo.MsgType.GetInputFromOperator, CHaMsgInfo.MsgPlace.ScreenAndLogFile, MsgBoxStyle.ApplicationModal, false, true, "");
			return;
		}
		// The message log table is opened here only to inspect the most recent send.
		XDBTable xDBTable = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoProtectorMsg, -999, -999);
		if (xDBTable == null)
		{
			CMsgSrv.SysMsg(Properties.Resources.STR_FAILED_TO_CHECK_PREVIOUS_MESSAGE, CHaMsgInfo.MsgType.GetInputFromOperator, CHaMsgInfo.MsgPlace.ScreenAndLogFile, MsgBoxStyle.ApplicationModal, false, true, "");
			return;
		}
		HnField hnField = new HnField();
		int statusField = xDBTable.FindField("STATUS");
		// Only the record reached by RecBottom(1) is examined; FindField returns a positive index
		// when STATUS exists. If the table has no such record or field, the check is skipped and
		// sending proceeds.
		if (xDBTable.RecBottom(1) && statusField > 0 && xDBTable.FetchField(statusField, hnField, false))
		{
			string status = hnField.ToString().ToUpper();
			// IndexOf + 1 == 0 means the word is absent. For example, a stored "PENDING" contains
			// none of the three words, so the operator is warned and "No" aborts; "SENT WITH
			// ERROR" contains ERROR and passes silently.
			if (status.IndexOf("COMPLETE") + 1 == 0 && status.IndexOf("ERROR") + 1 == 0 && status.IndexOf("IN PROGRESS") + 1 == 0 && Interaction.MsgBox(Properties.Resources.STR_PREVIOUS_MESSAGE_HAS_NOT_BEEN_SENT + "\r\n" + Properties.Resources.STR_PLEASE_CHECK_THE_NOTIFICATION_LOG + "\r\n" + Properties.Resources.STR_CONTINUING_MIGHT_CAUSE_THE_PREVIOUS, MsgBoxStyle.YesNo, null) == MsgBoxResult.No)
			{
				xDBTable.Reset();
				xDBTable = null;
				return;
			}
		}
		// The table is reset on every path that reaches here, whether or not a record was read.
		xDBTable?.Reset();
		xDBTable = null;
		hnField = null;
		// Removing the old file first means a setup that fails before the file is opened leaves no
		// earlier recipient list at that path.
		if (cHaWinAPI.FileExists(m_oProtectInfo.m_sCWCustomeMDBPath))
		{
			FileSystem.Kill(m_oProtectInfo.m_sCWCustomeMDBPath);
		}
		// Both helpers report their own failures, so this method just returns and adds the success
		// line only when both succeed.
		if (!SetupRecipientList())
		{
			return;
		}
		if (!DispatchMessage())
		{
			return;
		}
		txtStatus.Text = txtStatus.Text + Properties.Resources.STR_MESSAGE_DISPATCHED_SUCCESSFULLY + "\r\n";
	}

	/// <summary>
	/// Returns true only after the whole file, from the opening tag to the closing tag, has been
	/// written and closed. Any exception ends in the message after the catch and returns false.
	/// </summary>
	private bool SetupRecipientList()
	{
		bool result = false;
		int fileNumber = -1;
		try
		{
			// A sheet with one row or fewer is refused, yet the row loop below starts at row 0 and
			// includes every row.
			if (m_UserSpread.ActiveSheet.RowCount <= 1)
			{
				CMsgSrv.SysMsg(Properties.Resources.STR_FAILED_TO_SETUP_RECIPIENT_LIST_NO, CHaMsgInfo.MsgType.GetInputFromOperator, CHaMsgInfo.MsgPlace.ScreenAndLogFile, MsgBoxStyle.ApplicationModal, false, true, "");
				return result;
			}
			short nameCol = -1;
			short emailCol = -1;
			short faxCol = -1;
			short pagerCol = -1;
			short phoneCol = -1;
			bool sendCall = chkCall.CheckState == CheckState.Checked;
			bool sendEmail = chkEmail.CheckState == CheckState.Checked;
			bool sendFax = chkFax.CheckState == CheckState.Checked;
			bool sendPager = chkPager.CheckState == CheckState.Checked;
			short index = 0;
			// Each column is tested in the else-if order name, phone, email, fax, pager, so a
			// label equal to two field names counts only as the earlier one. A later column with
			// the same label replaces an earlier match.
			while (index < m_UserSpread.ActiveSheet.ColumnCount)
			{
				int headerCol = index;
				if (m_UserSpread.ActiveSheet.ColumnHeader.Columns[headerCol].Label == m_oProtectInfo.m_sCWNameField)
				{
					nameCol = index;
				}
				else if (m_UserSpread.ActiveSheet.ColumnHeader.Columns[headerCol].Label == m_oProtectInfo.m_sCWPhoneField)
				{
					phoneCol = index;
				}
				else if (m_UserSpread.ActiveSheet.ColumnHeader.Columns[headerCol].Label == m_oProtectInfo.m_sCWEmailField)
				{
					emailCol = index;
				}
				else if (m_UserSpread.ActiveSheet.ColumnHeader.Columns[headerCol].Label == m_oProtectInfo.m_sCWFaxField)
				{
					faxCol = index;
				}
				else if (m_UserSpread.ActiveSheet.ColumnHeader.Columns[headerCol].Label == m_oProtectInfo.m_sCWPagerField)
				{
					pagerCol = index;
				}
				index++;
			}
			// Only the name column is required; a missing contact column just means that channel
			// is written for nobody.
			if (nameCol == -1)
			{
				CMsgSrv.SysMsg(Properties.Resources.STR_FAILED_TO_SETUP_RECIPIENT_LIST, CHaMsgInfo.MsgType.GetInputFromOperator, CHaMsgInfo.MsgPlace.ScreenAndLogFile, MsgBoxStyle.ApplicationModal, false, true, "");
				return result;
			}
			// The root element gets a fixed prefix plus a MMddHHmmss stamp, e.g. March 14 15:04:05
			// gives a suffix of 0314150405, so the opening and closing tags always match.
			string rootTag = "mwhsoft-protector-" + DateTime.Now.ToString("MMddHHmmss");
			// fileNumber stays -1 until a handle is taken, which lets the error path close the
			// file only when one was assigned.
			fileNumber = FileSystem.FreeFile();
			FileSystem.FileOpen(fileNumber, m_oProtectInfo.m_sCWCustomeMDBPath, OpenMode.Output, OpenAccess.Default, OpenShare.Default, -1);
			FileSystem.PrintLine(fileNumber, "<" + rootTag + ">");
			short dispatchedCount = 0;
			for (index = 0; index < m_UserSpread.ActiveSheet.RowCount; index++)
			{
				int row = index;
				int col = nameCol;
				// Rows whose name cell is blank are skipped without any message.
				if (Strings.Trim(m_UserSpread.ActiveSheet.Cells[row, col].Text) != "")
				{
					string record = "<Record>\r\n";
					record = record + "<Name>" + m_UserSpread.ActiveSheet.Cells[row, col].Text + "</Name>\r\n";
					string name = m_UserSpread.ActiveSheet.Cells[row, col].Text;
					string contacts = "";
					if (phoneCol != -1 && sendCall)
					{
						col = phoneCol;
						if (Strings.Trim(m_UserSpread.ActiveSheet.Cells[row, col].Text) != "")
						{
							// Dashes, parentheses and spaces are stripped, so "(555) 123-4567"
							// becomes "5551234567". Other characters, such as dots or a leading
							// plus, are kept.
							string number = Strings.Replace(m_UserSpread.ActiveSheet.Cells[row, col].Text, "-", "");
							number = Strings.Replace(number, "(", "");
							number = Strings.Replace(number, ")", "");
							number = Strings.Replace(number, " ", "");
							contacts = contacts + "<Voice1>" + number + "</Voice1>\r\n";
						}
					}
					if (faxCol != -1 && sendFax)
					{
						col = faxCol;
						if (Strings.Trim(m_UserSpread.ActiveSheet.Cells[row, col].Text) != "")
						{
							string number = Strings.Replace(m_UserSpread.ActiveSheet.Cells[row, col].Text, "-", "");
							number = Strings.Replace(number, "(", "");
							number = Strings.Replace(number, ")", "");
							number = Strings.Replace(number, " ", "");
							contacts = contacts + "<FaxNumber>" + number + "</FaxNumber>\r\n";
						}
					}
					if (emailCol != -1 && sendEmail)
					{
						col = emailCol;
						if (Strings.Trim(m_UserSpread.ActiveSheet.Cells[row, col].Text) != "")
						{
							// The same address is written both as the e-mail and as the pager
							// e-mail entry, so it appears whenever e-mail delivery is checked.
							contacts = contacts + "<EMailAddress>" + m_UserSpread.ActiveSheet.Cells[row, col].Text + "</EMailAddress>\r\n";
							contacts = contacts + "<PagerEMailAddress>" + m_UserSpread.ActiveSheet.Cells[row, col].Text + "</PagerEMailAddress>\r\n";
						}
					}
					if (pagerCol != -1 && sendPager)
					{
						col = pagerCol;
						if (Strings.Trim(m_UserSpread.ActiveSheet.Cells[row, col].Text) != "")
						{
							string number = Strings.Replace(m_UserSpread.ActiveSheet.Cells[row, col].Text, "-", "");
							number = Strings.Replace(number, "(", "");
							number = Strings.Replace(number, ")", "");
							number = Strings.Replace(number, " ", "");
							contacts = contacts + "<PagerNumber>" + number + "</PagerNumber>\r\n";
						}
					}
					// A record is written only when at least one checked channel had a value.
					// Otherwise the person's name is reported in txtStatus and not counted.
					if (contacts != "")
					{
						record = record + contacts + "</Record>";
						FileSystem.PrintLine(fileNumber, record);
						dispatchedCount++;
						lblStatus.Text = "Status: Dispatched " + dispatchedCount + " Message";
					}
					else
					{
						txtStatus.Text = txtStatus.Text + Properties.Resources.STR_ERROR_DISPATCHING_MESSAGE + name + "\r\n";
					}
				}
			}
			FileSystem.PrintLine(fileNumber, "</" + rootTag + ">");
			FileSystem.FileClose(fileNumber);
			result = true;
			return result;
		}
		catch (Exception ex)
		{
			// Recording the exception lets Err().Description below show its text; control then
			// falls through to the shared error report.
			ProjectData.SetProjectError(ex);
		}
		CMsgSrv.SysMsg(Properties.Resources.STR_FAILED_TO_SETUP_RECIPIENTS_LIST + "\r\n" + Information.Err().Description, CHaMsgInfo.MsgType.GetInputFromOperator, CHaMsgInfo.MsgPlace.ScreenAndLogFile, MsgBoxStyle.ApplicationModal, false, true, "");
		ProjectData.ClearProjectError();
		if (fileNumber != -1)
		{
			FileSystem.FileClose(fileNumber);
		}
		return result;
	}

	/// <summary>
	/// Builds one request record from the form and settings, sends it and parses the returned
	/// notification ID. It then asks for that ID's status and logs ID, description, status and
	/// time. Returns true only after the log row is appended.
	/// </summary>
	private bool DispatchMessage()
	{
		XDBTable xDBTable = null;
		try
		{
			bool result = false;
			bool sendVoice = chkCall.CheckState == CheckState.Checked;
			bool sendEmail = chkEmail.CheckState == CheckState.Checked;
			bool sendFax = chkFax.CheckState == CheckState.Checked;
			bool sendPage = chkPager.CheckState == CheckState.Checked;
			string request = "";
			request += "<Record>\r\n";
			request += "<RecID></RecID>";
			request += "<CreatedBy>VALLEMEX SOFT</CreatedBy>";
			// RegisterDate and SendDate use yyyy/MM/dd, SendTime uses HHmmss, and SendMonth and
			// SendDay are unpadded numbers, e.g. March 5 gives 3 and 5.
			request = request + "<RegisterDate>" + DateTime.Now.ToString("yyyy/MM/dd") + "</RegisterDate>";
			request = request + "<List1>" + m_oProtectInfo.m_sCWListNumber + "</List1>";
			request += "<List2></List2>";
			request += "<List3></List3>";
			request += "<List4></List4>";
			request += "<List5></List5>";
			request += "<List6></List6>";
			request += "<List7></List7>";
			request += "<List8></List8>";
			request += "<List9></List9>";
			request += "<List10></List10>";
			request = request + "<MessageText>" + txtMessage.Text + "</MessageText>";
			// Each channel flag is sent as 1 when checked and 0 otherwise, mirroring the choices
			// used to build the recipient file.
			request = request + "<SendFax>" + (sendFax ? "1" : "0") + "</SendFax>";
			request = request + "<SendVoice>" + (sendVoice ? "1" : "0") + "</SendVoice>";
			request = request + "<SendEmail>" + (sendEmail ? "1" : "0") + "</SendEmail>";
			request = request + "<SendPage>" + (sendPage ? "1" : "0") + "</SendPage>";
			request += "<Secure>0</Secure>";
			request += "<PeopleToEnlist></PeopleToEnlist>";
			request = request + "<UserId>Class: " + m_oProtectInfo.m_sCWUserClass + " Web Initiation</UserId>";
			request = request + "<SendMonth>" + DateAndTime.Month(DateTime.Now) + "</SendMonth>";
			request = request + "<SendDay>" + DateAndTime.Day(DateTime.Now) + "</SendDay>";
			request = request + "<SendTime>" + DateTime.Now.ToString("HHmmss") + "</SendTime>";
			request += "<CallType></CallType>";
			request += "<EmailAddress></EmailAddress>";
			request = request + "<Mailbox>" + m_oProtectInfo.m_sCWSenderMailBox + "</Mailbox>";
			request = request + "<SecurityCode>" + m_oProtectInfo.m_sCWSecurityCode + "</SecurityCode>";
			request += "<TestNotification>0</TestNotification>";
			request += "<MainMsgFile></MainMsgFile>";
			request += "<Broadcast_Type>MULTICAST</Broadcast_Type>";
			request += "<OriginalRequest></OriginalRequest>";
			request += "<RedoToAll></RedoToAll>";
			request += "<PriorityBroadcast>0</PriorityBroadcast>";
			request += "<DescriptionX>NONE</DescriptionX>";
			request += "<SurveyMailbox></SurveyMailbox>";
			request = request + "<UserClass>" + m_oProtectInfo.m_sCWUserClass + "</UserClass>";
			request += "<NotificationID>Unassigned</NotificationID>";
			request += "<SessionId></SessionId>";
			request += "<Delivery>IMMEDIATE</Delivery>";
			request = request + "<SendDate>" + DateTime.Now.ToString("yyyy/MM/dd") + "</SendDate>";
			request += "<Status>PENDING</Status>";
			request += "<FaxFile></FaxFile></Record>";
			HnWinSock hnWinSock = new HnWinSock();
			txtStatus.Text = txtStatus.Text + Properties.Resources.STR_CONNECTING + "\r\n";
			// short.Parse throws for a non-numeric port or one above 32767, which lands in the
			// catch below. A failed connection is logged to file only, but is also appended to
			// txtStatus.
			if (!hnWinSock.WSConnect(m_oProtectInfo.m_sCWServer, short.Parse(m_oProtectInfo.m_sCWPort), 200, 10000))
			{
				CMsgSrv.SysMsg(Properties.Resources.STR_UNABLE_TO_CONNECT_TO_SERVER, CHaMsgInfo.MsgType.GetInputFromOperator, CHaMsgInfo.MsgPlace.LogFile, MsgBoxStyle.ApplicationModal, false, true, "");
				txtStatus.Text = txtStatus.Text + Properties.Resources.STR_UNABLE_TO_CONNECT_TO_SERVER + "\r\n";
				return result;
			}
			txtStatus.Text = txtStatus.Text + Properties.Resources.STR_CONNECTED_SUCCESSFULLY_TO + m_oProtectInfo.m_sCWServer + "\r\n";
			// The request is prefixed with a command word; the reply is trimmed and uppercased so
			// the phrase search below is case-insensitive.
			string reply = hnWinSock.WSSendData("WEBINITIATE1>" + request, 200, 10000).Trim().ToUpper();
			// pos is 1-based and is 0 when the phrase is missing. For "OK. THE NOTIFICATION ID IS
			// 4821." the phrase starts at pos 5, skipping its 23 characters gives 28, and the
			// digits 4, 8, 2, 1 are collected until the dot stops the loop.
			int pos = reply.IndexOf("THE NOTIFICATION ID IS ") + 1;
			string notificationId = "";
			if (!(reply == "") && pos > 0)
			{
				pos += "THE NOTIFICATION ID IS ".Length;
				string digit = pos <= reply.Length ? reply.Substring(pos - 1, 1) : "";
				while (Information.IsNumeric(digit))
				{
					notificationId += digit;
					pos++;
					digit = pos <= reply.Length ? reply.Substring(pos - 1, 1) : "";
				}
				if (notificationId == "")
				{
					txtStatus.Text = txtStatus.Text + Properties.Resources.STR_FAILED_TO_RECOGNIZE_MESSAGE_RESULT + "\r\n";
					CMsgSrv.SysMsg(Properties.Resources.STR_FAILED_TO_RECOGNIZE_MESSAGE_RESULT, CHaMsgInfo.MsgType.GetInputFromOperator, CHaMsgInfo.MsgPlace.ScreenAndLogFile, MsgBoxStyle.ApplicationModal, false, true, "");
					hnWinSock = null;
					return result;
				}
				// A status reply longer than the 19-character command prefix has that prefix cut
				// off, e.g. "NOTIFICATIONSTATUS>IN PROGRESS" gives "IN PROGRESS". An empty or
				// shorter reply is logged as PENDING.
				string status = hnWinSock.WSSendData("NOTIFICATIONSTATUS>" + notificationId, 200, 10000).Trim().ToUpper();
				status = ((!(status == "") && status.Length > "NOTIFICATIONSTATUS>".Length) ? Strings.Right(status, status.Length - "NOTIFICATIONSTATUS>".Length) : "PENDING");
				hnWinSock.WSCloseConnection();
				hnWinSock = null;
				xDBTable = CHaXDBSrv.Instance.OpenTableEx(GlobalEnum.TableInfo.TableInfoProtectorMsg, -999, -999);
				// The request has already been accepted at this point. This branch shows a
				// dispatched message but returns false, so btnSend_Click adds no success line.
				if (xDBTable == null)
				{
					CMsgSrv.SysMsg(Properties.Resources.STR_MESSAGE_DISPATCHED_SUCCESSFULLY1, CHaMsgInfo.MsgType.GetInputFromOperator, CHaMsgInfo.MsgPlace.ScreenAndLogFile, MsgBoxStyle.ApplicationModal, false, true, "");
					xDBTable = null;
					return result;
				}
				// BlankRecord prepares an empty row. Each field is looked up by name and set only
				// if it exists. The STATUS stored here is what btnSend_Click inspects before the
				// next send.
				HnRecord record = new HnRecord();
				xDBTable.BlankRecord(record);
				int fieldIndex = record.FindField("ID", 1);
				if (fieldIndex > 0)
				{
					record.Item(fieldIndex).Value = notificationId;
				}
				fieldIndex = record.FindField("DESCRIPT", 1);
				if (fieldIndex > 0)
				{
					record.Item(fieldIndex).Value = txtDescription.Text;
				}
				fieldIndex = record.FindField("STATUS", 1);
				if (fieldIndex > 0)
				{
					record.Item(fieldIndex).Value = status;
				}
				fieldIndex = record.FindField("MSGDATE", 1);
				if (fieldIndex > 0)
				{
					record.Item(fieldIndex).Value = DateTime.Now.ToString("MM/dd/yy HH:mm");
				}
				xDBTable.AppendRecord(record, true, true);
				xDBTable.Reset();
				xDBTable = null;
				record = null;
				result = true;
			}
			else
			{
				// Reached when the reply is empty or lacks the notification ID phrase.
				txtStatus.Text = txtStatus.Text + Properties.Resources.STR_UNABLE_TO_CONNECT_TO_SERVER_FAILED_TO + "\r\n";
				CMsgSrv.SysMsg(Properties.Resources.STR_UNABLE_TO_CONNECT_TO_SERVER_FAILED_TO, CHaMsgInfo.MsgType.GetInputFromOperator, CHaMsgInfo.MsgPlace.ScreenAndLogFile, MsgBoxStyle.ApplicationModal, false, true, "");
				hnWinSock = null;
			}
			return result;
		}
		catch (Exception ex)
		{
			ProjectData.SetProjectError(ex);
		}
		// The log table is reset only if it was opened before the exception.
		xDBTable?.Reset();
		CMsgSrv.SysMsg(Properties.Resources.STR_FAILED_TO_DISPATCH_MESSAGE_PLEASE + "\r\n" + Information.Err().Description, CHaMsgInfo.MsgType.GetInputFromOperator, CHaMsgInfo.MsgPlace.ScreenAndLogFile, MsgBoxStyle.ApplicationModal, false, true, "");
		ProjectData.ClearProjectError();
		return false;
	}

	/// <summary>
	/// Keeps the caret after the last appended line, with nothing selected, each time the status
	/// text grows.
	/// </summary>
	public void txtStatus_TextChanged(object eventSender, EventArgs eventArgs)
	{
		txtStatus.SelectionStart = txtStatus.Text.Length;
		txtStatus.SelectionLength = 0;
	}
}
