/*
 * Handles the SMS client's form actions and request plumbing: checking the send and registration
 * forms, building XML request bodies, posting them over HTTP, reading settings.xml, and keeping
 * the journal list and the journal.xml record file. The send and register clicks check input, set
 * var__core_posturl and var__core_postdata, then call __core_post. __core_post builds the request
 * from the shared proxy fields and returns as soon as it has asked for the response
 * asynchronously. __settings_readsettings and __core_post recover from errors by storing the
 * failed step in an err__ field and calling themselves again, so the second call takes the
 * recovery branch. Helper objects are rebuilt on each use: the old htControls entry is removed, a
 * new instance is created and added, and its name is registered in CEnhancedObject.htObjectNames.
 */
using System;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using Email;
using Door;
using Microsoft.WindowsMobile.PocketOutlook;
using Listview;
using Regex;
using XML;
using BinaryFile;
using Bitwise;
using CryptoEx;
using HTTP;
using draleVik.draleVik;

namespace Dbasic
{
	public partial class b4p
	{
		#region Subs

		/// <summary>
		/// Builds one &lt;sms&gt; element holding the recipient, sender, message, current local
		/// time, SMS id and status, and writes it as one line to journal.xml; it always returns "".
		/// The values are concatenated exactly as given, so the caller's text appears between the
		/// tags unchanged.
		/// </summary>
		private string __xml_addxmlrecord(string var__xml_tophone, string var__xml_fromphone, string var__xml_message, string var__xml_smsid, string var_status)
		{
			string var__xml_xmlrecord = "";
			string var__xml_mydate = "";
			try
			{
				// These assign shared class fields, so the day-first date format and 24-hour time
				// format stay in effect for other code after this call.
				dateFormat = "dd.MM.yyyy";
				timeFormat = "HH:mm:ss";
				// Builds a timestamp such as "05.03.2024 14:07:09".
				var__xml_mydate = DateTime.Now.ToString(dateFormat, cul) + " " + DateTime.Now.ToString(timeFormat, cul);
				var__xml_xmlrecord = "\r\n<sms>\r\n";
				var__xml_xmlrecord = var__xml_xmlrecord + "<To>" + var__xml_tophone + "</To>\r\n";
				var__xml_xmlrecord = var__xml_xmlrecord + "<from>" + var__xml_fromphone + "</from>\r\n";
				var__xml_xmlrecord = var__xml_xmlrecord + "<message>" + var__xml_message + "</message>\r\n";
				var__xml_xmlrecord = var__xml_xmlrecord + "<Date>" + var__xml_mydate + "</Date>\r\n";
				var__xml_xmlrecord = var__xml_xmlrecord + "<smsid>" + var__xml_smsid + "</smsid>\r\n";
				var__xml_xmlrecord = var__xml_xmlrecord + "<status>" + var_status + "</status>\r\n";
				var__xml_xmlrecord = var__xml_xmlrecord + "</sms>";
				// Path.Combine returns its second argument unchanged when that argument is rooted,
				// so with an absolute b4pdir the target is b4pdir\journal.xml. The writer is kept
				// in htStreams under the key "_xml_c".
				htStreams.Add("_xml_c", new CStreamWriter(System.IO.Path.Combine(b4pdir, b4pdir + "\\journal.xml"), true, System.Text.Encoding.UTF8));
				((System.IO.StreamWriter)htStreams["_xml_c"]).WriteLine(var__xml_xmlrecord);
				// The writer is closed and its key freed right after the single write, so the file
				// is not held open between records.
				if (htStreams.Contains("_xml_c"))
				{
					((IStream)htStreams["_xml_c"]).Close();
					htStreams.Remove("_xml_c");
					GC.Collect();
				}
				return "";
			}
			catch (Exception e)
			{
				// A failed write must not leave the writer open and "_xml_c" taken.
				if (htStreams.Contains("_xml_c"))
				{
					IStream failed = (IStream)htStreams["_xml_c"];
					htStreams.Remove("_xml_c");
					failed.Close();
				}
				ShowError(e, "__xml_addxmlrecord");
				return "";
			}
		}

		/// <summary>
		/// Checks the send form and returns the combined error text, one line per problem, each
		/// ending in \r\n; "" means the form passed. Any empty field returns a single message at
		/// once, before the other checks run. An exception is reported and gives "", which callers
		/// read as no errors.
		/// </summary>
		private string __main_validate()
		{
			string var__main_errors = "";
			try
			{
				if ((__main_txtmessage.Text.Length == 0) || ((__main_txttophone.Text.Length == 0) || (__main_txtfromphone.Text.Length == 0)))
				{
					return "Заполните все поля.";
				}
				// Other.IsNumber returns the text "false" rather than a bool, so it is compared
				// with that string.
				if (Other.IsNumber(__main_txttophone.Text) == "false")
				{
					var__main_errors = "\""+ "Кому" + "\"" + ": недопустимые символы.\r\n";
				}
				// Length counts characters, so 16 digits fail and 15 pass; this message can follow
				// the invalid-character one above.
				if (__main_txttophone.Text.Length > 15)
				{
					var__main_errors = var__main_errors + "\""+ "Кому" + "\"" + ": максимум 15 цифр.\r\n";
				}
				// A match of __main_regexfromphone counts as an error, so this regex describes
				// what the sender field must not contain.
				if (__main_regexfromphone.IsMatch(__main_txtfromphone.Text))
				{
					var__main_errors = var__main_errors + "\""+ "От кого" + "\"" + ": недопустимые символы.\r\n";
				}
				return var__main_errors;
			}
			catch (Exception e)
			{
				ShowError(e, "__main_validate");
				return "";
			}
		}

		/// <summary>
		/// Reads settings.xml node by node with an XMLReader and copies the text of known elements
		/// into the var__core_ fields. After a failure its own catch calls it again: the saved
		/// message text comes back from localVars[0], and err__settings_readsettings == 1 selects
		/// the recovery branch.
		/// </summary>
		private string __settings_readsettings()
		{
			string var__settings_s = "";
			int skipTo = 0;
			bool handled;
			string var__settings_nodename;
			try
			{
				if (err__settings_readsettings > 0)
				{
					var__settings_s = localVars[0];
					// Recovery: close the reader left open by the failed pass, restore the cursor,
					// tell the user and fall back to __settings_defaultsettings.
					if (err__settings_readsettings == 1)
					{
						err__settings_readsettings = 0;
						__xml_rdr.Close();
						System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
						var__settings_s = "Ошибка при чтении файла настроек.";
						var__settings_s = var__settings_s + "Настройки будут сброшены к значениям по умолчанию.";
						MessageBox.Show(var__settings_s, "", MessageBoxButtons.OK, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
						__settings_defaultsettings();
						return "";
					}
				}
				System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
				// From here on, an exception leads to the recovery branch rather than to
				// ShowError.
				skipTo = 1;
				// Removing before adding keeps one htControls entry per name, pointing at the
				// fresh reader; the name is registered in htObjectNames only if that instance is
				// not already there.
				htControls.Remove("__xml_rdr");
				__xml_rdr = new XML.XMLReader();
				htControls.Add("__xml_rdr", __xml_rdr);
				if (!CEnhancedObject.htObjectNames.Contains(__xml_rdr))
				{
					CEnhancedObject.htObjectNames.Add(__xml_rdr, "__xml_rdr");
				}
				__xml_rdr.Open(b4pdir + "\\settings.xml");
				// The first Read moves to the first node; the do-while handles that node before
				// each further Read, so no node is skipped.
				__xml_rdr.Read();
				do
				{
					if (__xml_rdr.NodeType == "Element")
					{
						if (__xml_rdr.AttributeCount > 0)
						{
							// A version attribute on any element is compared with
							// var__main_versionnum. On a mismatch the defaults are applied, but
							// reading continues, so values found later in the file still replace
							// those defaults.
							if (__xml_rdr.MoveToAttribute("version"))
							{
								if (!RCompareEqual(__xml_rdr.Value, var__main_versionnum))
								{
									var__settings_s = "Файл настроек не предназначен для текущей версии программы.";
									var__settings_s = var__settings_s + "Настройки будут сброшены к значениям по умолчанию.";
									MessageBox.Show(var__settings_s, "", MessageBoxButtons.OK, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
									__settings_defaultsettings();
								}
							}
						}
						handled = false;
						var__settings_nodename = __xml_rdr.Name;
						// Runs at most twice. It breaks when the name matched or is non-empty. An
						// empty, unmatched name is replaced by "0", which is non-empty, so the
						// second pass breaks.
						while (true)
						{
							// Each known element is followed by one Read to reach its content. A
							// Text node supplies the value, a Whitespace node resets the field to
							// a default, and any other node type leaves the field as it was.
							if (var__settings_nodename == "id")
							{
								__xml_rdr.Read();
								if (__xml_rdr.NodeType == "Text")
								{
									var__core_id = __xml_rdr.Value;
								}
								else if (__xml_rdr.NodeType == "Whitespace")
								{
									var__core_id = "";
								}
								handled = true;
							}
							else if (var__settings_nodename == "password")
							{
								__xml_rdr.Read();
								if (__xml_rdr.NodeType == "Text")
								{
									var__core_password = __xml_rdr.Value;
								}
								else if (__xml_rdr.NodeType == "Whitespace")
								{
									var__core_password = "";
								}
								handled = true;
							}
							else if (var__settings_nodename == "credits")
							{
								__xml_rdr.Read();
								if (__xml_rdr.NodeType == "Text")
								{
									// Credits keep the result of Other.SubString(value, 0, 6) with
									// spaces removed; whitespace content sets "0".
									var__core_credits = Other.SubString(__xml_rdr.Value, 0, 6).Replace(" ", "");
								}
								else if (__xml_rdr.NodeType == "Whitespace")
								{
									var__core_credits = "0";
								}
								handled = true;
							}
							else if (var__settings_nodename == "use_proxy")
							{
								__xml_rdr.Read();
								if (__xml_rdr.NodeType == "Text")
								{
									var__core_useproxy = __xml_rdr.Value;
								}
								else if (__xml_rdr.NodeType == "Whitespace")
								{
									var__core_useproxy = "false";
								}
								handled = true;
							}
							else if (var__settings_nodename == "proxy_host")
							{
								__xml_rdr.Read();
								if (__xml_rdr.NodeType == "Text")
								{
									var__core_proxyhost = __xml_rdr.Value;
								}
								else if (__xml_rdr.NodeType == "Whitespace")
								{
									var__core_proxyhost = "";
								}
								handled = true;
							}
							else if (var__settings_nodename == "proxy_port")
							{
								__xml_rdr.Read();
								if (__xml_rdr.NodeType == "Text")
								{
									var__core_proxyport = __xml_rdr.Value;
								}
								else if (__xml_rdr.NodeType == "Whitespace")
								{
									var__core_proxyport = "";
								}
								handled = true;
							}
							else if (var__settings_nodename == "proxy_login")
							{
								__xml_rdr.Read();
								if (__xml_rdr.NodeType == "Text")
								{
									var__core_proxylogin = __xml_rdr.Value;
								}
								else if (__xml_rdr.NodeType == "Whitespace")
								{
									var__core_proxylogin = "";
								}
								handled = true;
							}
							else if (var__settings_nodename == "proxy_password")
							{
								__xml_rdr.Read();
								if (__xml_rdr.NodeType == "Text")
								{
									var__core_proxypassword = __xml_rdr.Value;
								}
								else if (__xml_rdr.NodeType == "Whitespace")
								{
									var__core_proxypassword = "";
								}
								handled = true;
							}
							if (handled || var__settings_nodename != "")
							{
								break;
							}
							var__settings_nodename = "0";
						}
					}
				} while (__xml_rdr.Read());
				// Normal end: the reader is closed and the wait cursor cleared. On the error path
				// the recovery branch does the same.
				__xml_rdr.Close();
				System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
				return "";
			}
			catch (Exception e)
			{
				// Saves the error and the current message text, marks the failed step and calls
				// itself so the recovery branch runs. Before skipTo is set, ShowError reports the
				// exception instead.
				if (skipTo > 0)
				{
					lastError = e;
					err__settings_readsettings = skipTo;
					localVars = new string[1];
					localVars[0] = var__settings_s;
					return __settings_readsettings();
				}
				ShowError(e, "__settings_readsettings");
				return "";
			}
		}

		/// <summary>
		/// Checks the registration form, then posts a Registration XML document with the e-mail and
		/// password to var__main_server_register.
		/// </summary>
		private string __registration_mnregister_click()
		{
			string var__registration_postdat = "";
			try
			{
				var__core_posturl = var__main_server_register;
				// __registration_validate runs twice, once to test and once for the message text.
				// On failure the MessageBox result is returned as its numeric string and nothing
				// is posted.
				if (__registration_validate() != "")
				{
					return ((int)MessageBox.Show(__registration_validate(), "Проверьте данные!", MessageBoxButtons.OK, MessageBoxIcon.Stop, MessageBoxDefaultButton.Button1)).ToString(cul);
				}
				// The status window opens before posting; __core_post closes it on a connection
				// error.
				__status_show("Registration.FormRegister", "Регистрация");
				var__registration_postdat = __xml_newxml();
				var__registration_postdat = __xml_addelement(var__registration_postdat, "Email", __registration_txtemail.Text);
				var__registration_postdat = __xml_addelement(var__registration_postdat, "Password", __registration_txtpass.Text);
				var__core_postdata = __xml_createxml(var__registration_postdat, "Registration");
				__core_post();
				return "";
			}
			catch (Exception e)
			{
				ShowError(e, "__registration_mnregister_click");
				return "";
			}
		}

		/// <summary>
		/// Sends an SMS: checks the form and the stored ID and password, picks a format code, and
		/// posts a Send XML document to var__main_server_send.
		/// </summary>
		private string __main_mnsend_click()
		{
			string var__main_postdata = "";
			string var__main_format = "";
			try
			{
				// A new Base64 encoder is created for each send and registered like the other
				// helpers.
				htControls.Remove("__main_b64");
				__main_b64 = new CryptoEx.Base64();
				htControls.Add("__main_b64", __main_b64);
				if (!CEnhancedObject.htObjectNames.Contains(__main_b64))
				{
					CEnhancedObject.htObjectNames.Add(__main_b64, "__main_b64");
				}
				var__core_posturl = var__main_server_send;
				if (__main_validate() != "")
				{
					return ((int)MessageBox.Show(__main_validate(), "Проверьте данные!", MessageBoxButtons.OK, MessageBoxIcon.Stop, MessageBoxDefaultButton.Button1)).ToString(cul);
				}
				if (LCompareEqual(var__core_id, "") || LCompareEqual(var__core_password, ""))
				{
					MessageBox.Show("Укажите в настройках ваш ID и пароль.", "", MessageBoxButtons.OK, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
					return "";
				}
				// Format codes: when __main_regexmessage matches, normal gives 2 and flash gives
				// 4; with no match, normal gives 1 and flash gives 3. For example, non-matching
				// text with flash selected yields "3". If no radio button is checked, the code
				// stays "".
				if (__main_regexmessage.IsMatch(__main_txtmessage.Text))
				{
					if (__main_rbformatnormal.Checked)
					{
						var__main_format = "2";
					}
					if (__main_rbformatflash.Checked)
					{
						var__main_format = "4";
					}
				}
				else
				{
					if (__main_rbformatnormal.Checked)
					{
						var__main_format = "1";
					}
					if (__main_rbformatflash.Checked)
					{
						var__main_format = "3";
					}
				}
				// Checked last, so WAP push sets 5 whatever was chosen above.
				if (__main_rbformatwappush.Checked)
				{
					var__main_format = "5";
				}
				__status_show("Main.FormSend", "   Отправка");
				var__main_postdata = __xml_newxml();
				var__main_postdata = __xml_addelement(var__main_postdata, "ID", var__core_id);
				var__main_postdata = __xml_addelement(var__main_postdata, "Password", var__core_password);
				var__main_postdata = __xml_addelement(var__main_postdata, "FromPhone", __main_txtfromphone.Text);
				var__main_postdata = __xml_addelement(var__main_postdata, "ToPhone", __main_txttophone.Text);
				var__main_postdata = __xml_addelement(var__main_postdata, "Format", var__main_format);
				// Only the message is Base64-encoded; the ID, password and phone numbers are sent
				// as plain text.
				var__main_postdata = __xml_addelement(var__main_postdata, "Message", __main_b64.StringToBase64(__main_txtmessage.Text));
				var__core_postdata = __xml_createxml(var__main_postdata, "Send");
				__core_post();
				return "";
			}
			catch (Exception e)
			{
				ShowError(e, "__main_mnsend_click");
				return "";
			}
		}

		/// <summary>
		/// Returns group 1 of the first &lt;tag ...&gt;...&lt;/tag&gt; pair in the string. The tag
		/// name goes into the pattern unescaped. \b keeps "&lt;To" from matching "&lt;Total", and
		/// the lazy (.*?) stops at the first closing tag. Example: ("&lt;a
		/// x=\"1\"&gt;hi&lt;/a&gt;&lt;a&gt;yo&lt;/a&gt;", "a") returns "hi".
		/// </summary>
		private string __xml_getxmltag(string var__xml_strxml, string var__xml_strtag)
		{
			try
			{
				htControls.Remove("__xml_xmlmatch");
				__xml_xmlmatch = new Regex.Match();
				htControls.Add("__xml_xmlmatch", __xml_xmlmatch);
				if (!CEnhancedObject.htObjectNames.Contains(__xml_xmlmatch))
				{
					CEnhancedObject.htObjectNames.Add(__xml_xmlmatch, "__xml_xmlmatch");
				}
				htControls.Remove("__xml_xmlregex");
				__xml_xmlregex = new Regex.Regex("<" + var__xml_strtag + "\\b[^>]*>(.*?)</" + var__xml_strtag + ">", true, false);
				htControls.Add("__xml_xmlregex", __xml_xmlregex);
				if (!CEnhancedObject.htObjectNames.Contains(__xml_xmlregex))
				{
					CEnhancedObject.htObjectNames.Add(__xml_xmlregex, "__xml_xmlregex");
				}
				__xml_xmlmatch.Value = __xml_xmlregex.Match(var__xml_strxml);
				return __xml_xmlmatch.GetGroup(1);
			}
			catch (Exception e)
			{
				ShowError(e, "__xml_getxmltag");
				return "";
			}
		}

		/// <summary>
		/// Prepares a contact picker by creating Microsoft.WindowsMobile.Forms.ChooseContactDialog
		/// by type name through Door.Object, limited to choosing contacts and given the caller's
		/// title. It also creates an empty Email.Contact for the choice. Does nothing when cPPC is
		/// "false".
		/// </summary>
		private string __choosecontact_initialize(string var__choosecontact_title)
		{
			try
			{
				if (cPPC == "false")
				{
					return "";
				}
				htControls.Remove("__choosecontact_cont");
				__choosecontact_cont = new Door.Object(false);
				htControls.Add("__choosecontact_cont", __choosecontact_cont);
				if (!CEnhancedObject.htObjectNames.Contains(__choosecontact_cont))
				{
					CEnhancedObject.htObjectNames.Add(__choosecontact_cont, "__choosecontact_cont");
				}
				__choosecontact_cont.CreateNew("Microsoft.WindowsMobile.Forms.ChooseContactDialog, Microsoft.WindowsMobile.Forms, Version=1.0.0.0, Culture=neutral, PublicKeyToken=31BF3856AD364E35");
				__choosecontact_cont.SetProperty("ChooseContactOnly", "true");
				__choosecontact_cont.SetProperty("Title", var__choosecontact_title);
				htControls.Remove("__choosecontact_selectedcontact");
				__choosecontact_selectedcontact = new Email.Contact();
				htControls.Add("__choosecontact_selectedcontact", __choosecontact_selectedcontact);
				if (!CEnhancedObject.htObjectNames.Contains(__choosecontact_selectedcontact))
				{
					CEnhancedObject.htObjectNames.Add(__choosecontact_selectedcontact, "__choosecontact_selectedcontact");
				}
				return "";
			}
			catch (Exception e)
			{
				ShowError(e, "__choosecontact_initialize");
				return "";
			}
		}

		/// <summary>
		/// Adds one journal row with a status icon. Server codes map to indexes in
		/// __journal_statuslist: 402 gives 1, 404 gives 2, and 403 or any other value gives 0.
		/// </summary>
		private string __journal_addrecord(string var__journal_tophone, string var__journal_fromphone, string var__journal_message, string var__journal_jdate, string var_status)
		{
			try
			{
				if (LCompareEqual(var_status, "402"))
				{
					var_status = "1";
				}
				else if (LCompareEqual(var_status, "403"))
				{
					var_status = "0";
				}
				else if (LCompareEqual(var_status, "404"))
				{
					var_status = "2";
				}
				else
				{
					var_status = "0";
				}
				// One image is added per row. __journal_show recreates both the list view and the
				// image list, so RowCount - 1 is both the new row's index and its image's index.
				__journal_fgimagelist.ImgAdd((Image)__journal_statuslist[(int)(var_status == "" ? 0 : double.Parse(var_status, cul))]);
				((string[])var__journal_cells)[0] = var__journal_tophone;
				((string[])var__journal_cells)[1] = var__journal_fromphone;
				((string[])var__journal_cells)[2] = var__journal_message;
				((string[])var__journal_cells)[3] = var__journal_jdate;
				// var__journal_cells is one shared array that is refilled in place for each row.
				__journal_lv.AddRow(((string[])var__journal_cells));
				__journal_lv.ImageIndex((int)(__journal_lv.RowCount - 1));
				return "";
			}
			catch (Exception e)
			{
				ShowError(e, "__journal_addrecord");
				return "";
			}
		}

		/// <summary>
		/// Shows the journal form and rebuilds its list view on every call. The view is full screen
		/// width and 52 pixels shorter than the screen, with three text columns and a date column.
		/// A fresh image list is attached before the rows are loaded.
		/// </summary>
		private string __journal_show()
		{
			try
			{
				__journal_formjournal.show();
				htControls.Remove("__journal_lv");
				__journal_lv = new Listview.Listview.Listview(CEnhancedObject.GetControlStringOrRef("journal", "FormJournal"), 0, 0, System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width, System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height - 52);
				htControls.Add("__journal_lv", __journal_lv);
				if (!CEnhancedObject.htObjectNames.Contains(__journal_lv))
				{
					CEnhancedObject.htObjectNames.Add(__journal_lv, "__journal_lv");
				}
				htControls.Remove("__journal_coltype");
				__journal_coltype = new Listview.Listview.ColumnType();
				htControls.Add("__journal_coltype", __journal_coltype);
				if (!CEnhancedObject.htObjectNames.Contains(__journal_coltype))
				{
					CEnhancedObject.htObjectNames.Add(__journal_coltype, "__journal_coltype");
				}
				__journal_lv.AddColumn("Получатель", 100, 1, true, (int)__journal_coltype.NText);
				__journal_lv.AddColumn("Отправитель", 100, 1, true, (int)__journal_coltype.NText);
				__journal_lv.AddColumn("Сообщение", 60, 1, true, (int)__journal_coltype.NText);
				__journal_lv.AddColumn("Дата", 70, 1, true, (int)__journal_coltype.cDateTime);
				__journal_lv.FullRowSelect = true;
				htControls.Remove("__journal_fgimagelist");
				__journal_fgimagelist = new draleVik.draleVik.fgImageList();
				htControls.Add("__journal_fgimagelist", __journal_fgimagelist);
				if (!CEnhancedObject.htObjectNames.Contains(__journal_fgimagelist))
				{
					CEnhancedObject.htObjectNames.Add(__journal_fgimagelist, "__journal_fgimagelist");
				}
				__journal_lv.ImageListSmall = __journal_fgimagelist.Value;
				// Loading runs only after the columns and the image list exist; screen layout and
				// resizing follow it.
				__journal_xmlparse();
				__journal_createscreen();
				__screen_resize();
				__journal_formjournal.Refresh();
				return "";
			}
			catch (Exception e)
			{
				ShowError(e, "__journal_show");
				return "";
			}
		}

		/// <summary>
		/// Returns the fixed XML declaration with UTF-8 encoding.
		/// </summary>
		private string __xml_addheader()
		{
			try
			{
				return "<?xml version=\"1.0\" encoding=\"utf-8\"?>";
			}
			catch (Exception e)
			{
				ShowError(e, "__xml_addheader");
				return "";
			}
		}

		/// <summary>
		/// Shows the registration form, builds the regexes used to check the e-mail and password,
		/// and sets input length limits through __main_obj.
		/// </summary>
		private string __registration_show()
		{
			try
			{
				__registration_formregister.show();
				htControls.Remove("__registration_regexemail");
				__registration_regexemail = new Regex.Regex("^[\\w-\\.]+@([\\w-]+\\.)+[\\w-]{2,4}$", true, false);
				htControls.Add("__registration_regexemail", __registration_regexemail);
				if (!CEnhancedObject.htObjectNames.Contains(__registration_regexemail))
				{
					CEnhancedObject.htObjectNames.Add(__registration_regexemail, "__registration_regexemail");
				}
				htControls.Remove("__registration_regexpassword");
				// Password pattern: 4 to 20 characters from a-z and 0-9. The text box limit of 20
				// set below matches the upper bound.
				__registration_regexpassword = new Regex.Regex("^[a-z0-9]{4,20}$", true, false);
				htControls.Add("__registration_regexpassword", __registration_regexpassword);
				if (!CEnhancedObject.htObjectNames.Contains(__registration_regexpassword))
				{
					CEnhancedObject.htObjectNames.Add(__registration_regexpassword, "__registration_regexpassword");
				}
				// __main_obj is pointed at each text box in turn, so each SetProperty applies to
				// the control chosen just before it.
				__main_obj.FromControl(CEnhancedObject.GetControlStringOrRef("registration", "txtEmail"));
				__main_obj.SetProperty("MaxLength", "50");
				__main_obj.FromControl(CEnhancedObject.GetControlStringOrRef("registration", "txtPass"));
				__main_obj.SetProperty("MaxLength", "20");
				return "";
			}
			catch (Exception e)
			{
				ShowError(e, "__registration_show");
				return "";
			}
		}

		/// <summary>
		/// Posts var__core_postdata to var__core_posturl and returns right after asking for the
		/// response, which arrives later through the Response event. A failure after skipTo = 1
		/// sets err__core_post and calls the method again; that second call shows a connection
		/// error and closes the status window.
		/// </summary>
		private string __core_post()
		{
			int skipTo = 0;
			try
			{
				// A flag value of 1 means this is the second call after a failure: clear the flag
				// and fall through to the error message.
				if (err__core_post == 1)
				{
					err__core_post = 0;
				}
				else
				{
					skipTo = 1;
					htControls.Remove("__core_request");
					__core_request = new HTTP.WebRequest(var__core_posturl);
					htControls.Add("__core_request", __core_request);
					if (!CEnhancedObject.htObjectNames.Contains(__core_request))
					{
						CEnhancedObject.htObjectNames.Add(__core_request, "__core_request");
					}
					__core_request.Response += new System.EventHandler(CEnhancedObject.HandleLibraryEvent);
					__core_request.TimeOut = 40000;
					__core_request.Method = "POST";
					if (LCompareEqual(var__core_useproxy, "true"))
					{
						if (var__core_proxylogin.Length == 0)
						{
							// An empty port becomes 0. Otherwise the text is parsed as a double
							// using cul and truncated, so "8080" gives 8080. Without a login the
							// plain SetProxy is used; with a login the credentials go to
							// SetProxy2.
							__core_request.SetProxy(var__core_proxyhost, (int)(var__core_proxyport == "" ? 0 : double.Parse(var__core_proxyport, cul)), false);
						}
						else
						{
							__core_request.SetProxy2(var__core_proxyhost, (int)(var__core_proxyport == "" ? 0 : double.Parse(var__core_proxyport, cul)), false, var__core_proxylogin, var__core_proxypassword);
						}
					}
					__core_request.UserAgent = "SMSPuller " + var__main_versionnum;
					__core_request.ContentType = "text/xml";
					__core_request.Method = "POST";
					htControls.Remove("__core_bit");
					__core_bit = new Bitwise.Bitwise();
					htControls.Add("__core_bit", __core_bit);
					if (!CEnhancedObject.htObjectNames.Contains(__core_bit))
					{
						CEnhancedObject.htObjectNames.Add(__core_bit, "__core_bit");
					}
					// Converts the whole body to bytes. ContentLength is taken from that byte
					// array so it matches what WriteBytes sends, and it is set before GetStream
					// opens the body stream.
					var__core_buffer = __core_bit.StringToBytes(var__core_postdata, 0, var__core_postdata.Length);
					__core_request.ContentLength = ((Array)var__core_buffer).GetLength(0);
					htControls.Remove("__core_stream");
					__core_stream = new BinaryFile.BinaryFile(__core_request.GetStream(), true);
					htControls.Add("__core_stream", __core_stream);
					if (!CEnhancedObject.htObjectNames.Contains(__core_stream))
					{
						CEnhancedObject.htObjectNames.Add(__core_stream, "__core_stream");
					}
					__core_stream.WriteBytes((byte[])var__core_buffer);
					// The request body is fully written before the response is requested.
					__core_request.GetAsyncResponse();
					return "";
				}
				MessageBox.Show("Произошла ошибка при соединении с сервером.\r\nЕсли вы используете прокси-сервер, убедитесь, что он доступен.", "", MessageBoxButtons.OK, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
				__status_close();
				return "";
			}
			catch (Exception e)
			{
				if (skipTo > 0)
				{
					lastError = e;
					err__core_post = skipTo;
					// An empty array, since this method has no local values to restore when it is
					// called again.
					localVars = new string[0];
					return __core_post();
				}
				ShowError(e, "__core_post");
				return "";
			}
		}

		#endregion
	}
}
