/*
 * Event handlers and helpers for the secondary screens (settings, journal, update, registration
 * and a status panel), plus string-built XML helpers. Journal entries flow from journal.xml into
 * __journal_xmllist through __journal_xmlparse and __xml_getxmlnamearray, are shown by
 * __journal_createscreen and are rewritten by __xml_setxmlstatus. Outgoing requests are assembled
 * with __xml_newxml, __xml_addelement and __xml_createxml into var__core_postdata, and replies are
 * routed by __main_serverresponse on their root name. Methods share state through var__ fields and
 * the name-keyed htControls and htStreams tables, and each one catches its own exceptions, reports
 * them through ShowError and returns an empty string.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Dbasic.EnhancedControls;
namespace Dbasic
{
	public partial class b4p
	{
		/// <summary>
		/// Sets var__main_vga to "2" and doubles the position and size of each "screen" control
		/// whose type is in the listed set; a control at Left 5, Width 230 becomes Left 10, Width
		/// 460, matching the second progress bar layout in __update_show.
		/// </summary>
		private string __screen_changetovga()
		{
			string index = "";
			double last, counter;
			bool handled;
			string controlType, result;
			try
			{
				var__main_vga = "2";
				var__screen_controls = this.Other.GetControls("screen", "");
				index = "0";
				// An empty control array gives last = -1, so the loop body never runs.
				last = ((System.Array)var__screen_controls).GetLength(0) - 1d;
				counter = double.Parse(index, cul);
				while (counter <= last)
				{
					handled = false;
					// The loop position is kept both as the double counter and as the string
					// index, and the string is parsed again on each access.
					string name = ((string[])var__screen_controls)[(int)(index == "" ? 0d : double.Parse(index, cul))];
					controlType = this.Other.ControlType("screen", name == null ? "" : name);
					// This loop runs once for any non-empty type; an empty type is replaced by "0"
					// and retried, which matches nothing and exits, so unlisted types are left
					// unscaled.
					while (true)
					{
						if (controlType == "ListBox" || controlType == "NumUpDown" || controlType == "Button" || controlType == "TextBox" || controlType == "Label" || controlType == "ComboBox" || controlType == "Panel" || controlType == "RadioBtn" || controlType == "Table" || controlType == "ImageButton" || controlType == "CheckBox" || controlType == "Image")
						{
							// Controls are registered in htControls under "_" plus the fixed,
							// lower-cased name; if the key is missing the next line throws, the
							// catch ends the whole pass and later controls keep their old size.
							System.Windows.Forms.Control control = (System.Windows.Forms.Control)htControls["_" + Dbasic.Other.FixRuntimeControlName(name == null ? "" : name, "screen").ToLower(cul)];
							control.Left = (int)(2d * control.Left);
							control.Top = (int)(2d * control.Top);
							control.Height = (int)(2d * control.Height);
							control.Width = (int)(2d * control.Width);
							handled = true;
						}
						if (handled || !(controlType == ""))
						{
							break;
						}
						controlType = "0";
					}
					counter = counter + 1d;
					index = counter.ToString(cul);
				}
				result = "";
			}
			catch (System.Exception ex)
			{
				ShowError(ex, "__screen_changetovga");
				result = "";
			}
			return result;
		}
		/// <summary>
		/// Opens the update screen by delegating to __update_show.
		/// </summary>
		private string __main_mnupdate_click()
		{
			try
			{
				__update_show();
				return "";
			}
			catch (System.Exception ex)
			{
				ShowError(ex, "__main_mnupdate_click");
				return "";
			}
		}
		/// <summary>
		/// Replaces the status of every journal entry containing the given smsid, then rewrites
		/// journal.xml from the whole list. Each matching entry is cut at its first
		/// "&lt;status&gt;" and gets the new status tag plus CRLF, so any text after the old status
		/// tag is dropped.
		/// </summary>
		private string __xml_setxmlstatus(string var__xml_smsid, string var_status)
		{
			string index = "";
			string record = "";
			double last, counter, lastWrite, writeCounter;
			string result;
			try
			{
				index = "0";
				last = __journal_xmllist.Count - 1d;
				counter = double.Parse(index, cul);
				while (counter <= last)
				{
					if (__journal_xmllist[(int)(index == "" ? 0d : double.Parse(index, cul))].ToString().IndexOf("<smsid>" + var__xml_smsid + "</smsid>", 0) > -1d)
					{
						record = this.Other.SubString(__journal_xmllist[(int)(index == "" ? 0d : double.Parse(index, cul))].ToString(), 0, __journal_xmllist[(int)(index == "" ? 0d : double.Parse(index, cul))].ToString().IndexOf("<status>", 0));
						record = record + "<status>" + var_status + "</status>\r\n";
						__journal_xmllist[(int)(index == "" ? 0d : double.Parse(index, cul))] = record;
					}
					counter = counter + 1d;
					index = counter.ToString(cul);
				}
				// When b4pdir is an absolute path, Path.Combine returns its rooted second
				// argument, so the file is b4pdir\journal.xml.
				htStreams.Add("_xml_c", new CStreamWriter(System.IO.Path.Combine(b4pdir, b4pdir + "\\journal.xml"), false, System.Text.Encoding.UTF8));
				((System.IO.StreamWriter)htStreams["_xml_c"]).WriteLine(__xml_addheader());
				// Each list entry is written back wrapped in <sms> tags after the header, which is
				// the shape __xml_getxmlnamearray reads on the next parse.
				index = "0";
				lastWrite = __journal_xmllist.Count - 1d;
				writeCounter = double.Parse(index, cul);
				while (writeCounter <= lastWrite)
				{
					((System.IO.StreamWriter)htStreams["_xml_c"]).WriteLine("<sms>" + __journal_xmllist[(int)(index == "" ? 0d : double.Parse(index, cul))].ToString() + "</sms>");
					writeCounter = writeCounter + 1d;
					index = writeCounter.ToString(cul);
				}
				// Closing and removing the key lets the next call register a stream under the same
				// name again.
				if (htStreams.Contains("_xml_c"))
				{
					((IStream)htStreams["_xml_c"]).Close();
					htStreams.Remove("_xml_c");
					System.GC.Collect();
				}
				result = "";
			}
			catch (System.Exception ex)
			{
				// On failure any stream left under the key is closed and unregistered, so the file
				// is released and the key is free for a later call.
				if (htStreams.Contains("_xml_c"))
				{
					IStream failed = (IStream)htStreams["_xml_c"];
					htStreams.Remove("_xml_c");
					failed.Close();
				}
				ShowError(ex, "__xml_setxmlstatus");
				result = "";
			}
			return result;
		}
		/// <summary>
		/// Opens the registration screen by delegating to __registration_show.
		/// </summary>
		private string __main_mnregister_click()
		{
			try
			{
				__registration_show();
				return "";
			}
			catch (System.Exception ex)
			{
				ShowError(ex, "__main_mnregister_click");
				return "";
			}
		}
		/// <summary>
		/// Loads journal.xml into __journal_xmllist, first creating the file with only the header
		/// when it does not exist; in that case the list ends up empty because the header holds no
		/// &lt;sms&gt; blocks.
		/// </summary>
		private string __journal_xmlparse()
		{
			string content = "";
			string result;
			try
			{
				if (System.IO.File.Exists(System.IO.Path.Combine(b4pdir, b4pdir + "\\journal.xml")))
				{
					htStreams.Add("_journal_c", new CStreamReader(System.IO.Path.Combine(b4pdir, b4pdir + "\\journal.xml"), System.Text.Encoding.UTF8));
					content = ((System.IO.StreamReader)htStreams["_journal_c"]).ReadToEnd();
					if (htStreams.Contains("_journal_c"))
					{
						((IStream)htStreams["_journal_c"]).Close();
						htStreams.Remove("_journal_c");
						System.GC.Collect();
					}
				}
				else
				{
					htStreams.Add("_journal_c", new CStreamWriter(System.IO.Path.Combine(b4pdir, b4pdir + "\\journal.xml"), false, System.Text.Encoding.UTF8));
					content = __xml_addheader();
					((System.IO.StreamWriter)htStreams["_journal_c"]).WriteLine(content);
					if (htStreams.Contains("_journal_c"))
					{
						((IStream)htStreams["_journal_c"]).Close();
						htStreams.Remove("_journal_c");
						System.GC.Collect();
					}
				}
				// The list is cleared first because __xml_getxmlnamearray appends to it; without
				// this each parse would duplicate the entries.
				__journal_xmllist.Clear();
				__xml_getxmlnamearray(content, "sms");
				result = "";
			}
			catch (System.Exception ex)
			{
				if (htStreams.Contains("_journal_c"))
				{
					IStream failed = (IStream)htStreams["_journal_c"];
					htStreams.Remove("_journal_c");
					failed.Close();
				}
				ShowError(ex, "__journal_xmlparse");
				result = "";
			}
			return result;
		}
		/// <summary>
		/// Writes settings.xml as a settings element carrying the version attribute and the id,
		/// password, credits and proxy values from the var__core_ fields.
		/// </summary>
		private string __settings_savesettings()
		{
			try
			{
				System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
				// A fresh writer object replaces any earlier one, both in the field and in the
				// htControls registry, on every save.
				htControls.Remove("__xml_wtr");
				__xml_wtr = new XML.XMLWriter();
				htControls.Add("__xml_wtr", __xml_wtr);
				if (!CEnhancedObject.htObjectNames.Contains(__xml_wtr))
				{
					CEnhancedObject.htObjectNames.Add(__xml_wtr, "__xml_wtr");
				}
				__xml_wtr.Open(b4pdir + "\\settings.xml");
				__xml_wtr.WriteStartElement("settings");
				__xml_wtr.WriteAttributeString("version", var__main_versionnum);
				__xml_wtr.WriteElementString("id", var__core_id);
				__xml_wtr.WriteElementString("password", var__core_password);
				__xml_wtr.WriteElementString("credits", var__core_credits);
				__xml_wtr.WriteElementString("use_proxy", var__core_useproxy);
				__xml_wtr.WriteElementString("proxy_host", var__core_proxyhost);
				__xml_wtr.WriteElementString("proxy_port", var__core_proxyport);
				__xml_wtr.WriteElementString("proxy_login", var__core_proxylogin);
				__xml_wtr.WriteElementString("proxy_password", var__core_proxypassword);
				__xml_wtr.WriteEndElement();
				__xml_wtr.Close();
				System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
				return "";
			}
			catch (System.Exception ex)
			{
				ShowError(ex, "__settings_savesettings");
				return "";
			}
		}
		/// <summary>
		/// Disposes the list view and its image list, then returns to the send form before closing
		/// the journal form.
		/// </summary>
		private string __journal_mnclose_click()
		{
			try
			{
				if (__journal_lv != null)
				{
					__journal_lv.Dispose();
				}
				if (__journal_fgimagelist != null)
				{
					__journal_fgimagelist.Dispose();
				}
				__main_formsend.show();
				__journal_formjournal.close();
				return "";
			}
			catch (System.Exception ex)
			{
				ShowError(ex, "__journal_mnclose_click");
				return "";
			}
		}
		/// <summary>
		/// Leaves the update screen by showing the send form and closing the update form, the same
		/// steps as __update_mncancel_click.
		/// </summary>
		private string __update_menuitemleft_click()
		{
			try
			{
				__main_formsend.show();
				__update_formupdate.close();
				return "";
			}
			catch (System.Exception ex)
			{
				ShowError(ex, "__update_menuitemleft_click");
				return "";
			}
		}
		/// <summary>
		/// Keeps var__core_useproxy as the string "true" or "false", matching the checkbox, and
		/// enables the four proxy fields only while it is checked; __settings_savesettings stores
		/// this string as use_proxy.
		/// </summary>
		private string __settings_chkuseproxy_click()
		{
			string result;
			try
			{
				if (__settings_chkuseproxy.Checked)
				{
					var__core_useproxy = "true";
					__settings_txtproxyhost.Enabled = true;
					__settings_txtproxyport.Enabled = true;
					__settings_txtproxylogin.Enabled = true;
					__settings_txtproxypassword.Enabled = true;
				}
				else
				{
					var__core_useproxy = "false";
					__settings_txtproxyhost.Enabled = false;
					__settings_txtproxyport.Enabled = false;
					__settings_txtproxylogin.Enabled = false;
					__settings_txtproxypassword.Enabled = false;
				}
				result = "";
			}
			catch (System.Exception ex)
			{
				ShowError(ex, "__settings_chkuseproxy_click");
				result = "";
			}
			return result;
		}
		/// <summary>
		/// Rebuilds the journal view from __journal_xmllist, so it shows only what the last
		/// __journal_xmlparse or __xml_setxmlstatus left there.
		/// </summary>
		private string __journal_createscreen()
		{
			string date = "";
			string to = "";
			string from = "";
			string index = "";
			string message = "";
			string status = "";
			double last, counter;
			string result;
			try
			{
				__journal_lv.RemoveAllRows();
				__journal_fgimagelist.clear();
				System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
				index = "0";
				last = __journal_xmllist.Count - 1d;
				counter = double.Parse(index, cul);
				while (counter <= last)
				{
					// Five tags are pulled out of each entry by __xml_getxmltag and passed
					// together to __journal_addrecord, one row per entry in list order.
					to = __xml_getxmltag(__journal_xmllist[(int)(index == "" ? 0d : double.Parse(index, cul))].ToString(), "to");
					from = __xml_getxmltag(__journal_xmllist[(int)(index == "" ? 0d : double.Parse(index, cul))].ToString(), "from");
					message = __xml_getxmltag(__journal_xmllist[(int)(index == "" ? 0d : double.Parse(index, cul))].ToString(), "message");
					date = __xml_getxmltag(__journal_xmllist[(int)(index == "" ? 0d : double.Parse(index, cul))].ToString(), "date");
					status = __xml_getxmltag(__journal_xmllist[(int)(index == "" ? 0d : double.Parse(index, cul))].ToString(), "status");
					__journal_addrecord(to, from, message, date, status);
					counter = counter + 1d;
					index = counter.ToString(cul);
				}
				System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
				result = "";
			}
			catch (System.Exception ex)
			{
				ShowError(ex, "__journal_createscreen");
				result = "";
			}
			return result;
		}
		/// <summary>
		/// Shows the update form with the current version and creates a new progress bar whose
		/// geometry depends on var__main_vga.
		/// </summary>
		private string __update_show()
		{
			try
			{
				__update_formupdate.show();
				__update_lblversion.Text = "Ваша версия: " + var__main_versionnum;
				// With var__main_vga "1" the bar sits at 5,246 sized 230x20; any other value uses
				// exactly double, 10,492 at 460x40, matching the scaling done by
				// __screen_changetovga.
				if (LCompareEqual(var__main_vga, "1"))
				{
					htControls.Remove("__update_bar");
					__update_bar = new ProgressBar.ProgressBar(CEnhancedObject.GetControlStringOrRef("update", "FormUpdate"), 5, 246, 230, 20);
					htControls.Add("__update_bar", __update_bar);
					if (!CEnhancedObject.htObjectNames.Contains(__update_bar))
					{
						CEnhancedObject.htObjectNames.Add(__update_bar, "__update_bar");
					}
				}
				else
				{
					htControls.Remove("__update_bar");
					__update_bar = new ProgressBar.ProgressBar(CEnhancedObject.GetControlStringOrRef("update", "FormUpdate"), 10, 492, 460, 40);
					htControls.Add("__update_bar", __update_bar);
					if (!CEnhancedObject.htObjectNames.Contains(__update_bar))
					{
						CEnhancedObject.htObjectNames.Add(__update_bar, "__update_bar");
					}
				}
				// The bar counts kilobytes from zero; __update_timer1_tick sets its Value during
				// the download.
				__update_bar.Minimum = 0;
				return "";
			}
			catch (System.Exception ex)
			{
				ShowError(ex, "__update_show");
				return "";
			}
		}
		/// <summary>
		/// Opens help/help.html under b4pdir through this.Other.Shell when the file exists,
		/// otherwise shows a message asking the user to reinstall.
		/// </summary>
		private string __main_mnhelp_click()
		{
			string result;
			try
			{
				if (System.IO.File.Exists(System.IO.Path.Combine(b4pdir, b4pdir + "/help/help.html")))
				{
					this.Other.Shell(b4pdir + "/help/help.html", "");
				}
				else
				{
					MessageBox.Show("Файл справки не найден.\r\nПожалуйста, переустановите программу.", "", MessageBoxButtons.OK, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
				}
				result = "";
			}
			catch (System.Exception ex)
			{
				ShowError(ex, "__main_mnhelp_click");
				result = "";
			}
			return result;
		}
		/// <summary>
		/// Wraps an element string in a root element after the header; for reference
		/// "\r\n&lt;Version&gt;3&lt;/Version&gt;" and name "GetUpdate" the result is the header,
		/// then &lt;GetUpdate&gt;, the Version line and &lt;/GetUpdate&gt;, each on its own line.
		/// </summary>
		private string __xml_createxml(string var__xml_reference, string var__xml_name)
		{
			string result;
			try
			{
				result = __xml_addheader() + "\r\n<" + var__xml_name + ">" + var__xml_reference + "\r\n</" + var__xml_name + ">";
			}
			catch (System.Exception ex)
			{
				ShowError(ex, "__xml_createxml");
				result = "";
			}
			return result;
		}
		/// <summary>
		/// Same steps as __update_menuitemleft_click: back to the send form, then close the update
		/// form.
		/// </summary>
		private string __update_mncancel_click()
		{
			try
			{
				__main_formsend.show();
				__update_formupdate.close();
				return "";
			}
			catch (System.Exception ex)
			{
				ShowError(ex, "__update_mncancel_click");
				return "";
			}
		}
		/// <summary>
		/// Returns an empty string when both fields are filled and pass their regular expressions,
		/// otherwise the message text to show.
		/// </summary>
		private string __registration_validate()
		{
			string errors = "";
			string result;
			try
			{
				// An empty field short-circuits with a single message, so the regular expressions
				// run only on non-empty input.
				if (__registration_txtemail.Text.Length == 0 || __registration_txtpass.Text.Length == 0)
				{
					result = "Заполните все поля.";
				}
				else
				{
					if (!__registration_regexemail.IsMatch(__registration_txtemail.Text))
					{
						// The email message ends with CRLF so that, when both checks fail, the
						// password message appears on the next line.
						errors = "Недопустимый Email.\r\n";
					}
					if (!__registration_regexpassword.IsMatch(__registration_txtpass.Text))
					{
						errors += "Недопустимый пароль.";
					}
					result = errors;
				}
			}
			catch (System.Exception ex)
			{
				ShowError(ex, "__registration_validate");
				result = "";
			}
			return result;
		}
		/// <summary>
		/// Supplies the empty starting string that __xml_addelement calls build on.
		/// </summary>
		private string __xml_newxml()
		{
			string xml = "";
			try
			{
				return xml;
			}
			catch (System.Exception ex)
			{
				ShowError(ex, "__xml_newxml");
				return "";
			}
		}
		/// <summary>
		/// Shows the checking status, then posts a GetUpdate request holding the current version to
		/// var__main_server_info; a reply with root GetUpdate is routed by __main_serverresponse to
		/// __main_getupdatetree.
		/// </summary>
		private string __update_mncheck_click()
		{
			string xml = "";
			try
			{
				__status_show("Update.FormUpdate", "   Проверка");
				var__core_posturl = var__main_server_info;
				xml = __xml_newxml();
				xml = __xml_addelement(xml, "Version", var__main_versionnum);
				var__core_postdata = __xml_createxml(xml, "GetUpdate");
				__core_post();
				return "";
			}
			catch (System.Exception ex)
			{
				ShowError(ex, "__update_mncheck_click");
				return "";
			}
		}
		/// <summary>
		/// Handles an Error reply by reading its Status code and showing the text
		/// __main_getdescbycode gives for it.
		/// </summary>
		private string __main_errortree()
		{
			string status = "";
			string result;
			try
			{
				status = __xml_getxmltag(var__core_result, "Status");
				// Code "301" zeroes the credits label and field and saves settings at once, so the
				// stored credits are zero before the message box appears.
				if (LCompareEqual(status, "301"))
				{
					__main_lblcreditscounter.Text = "0";
					var__core_credits = "0";
					__settings_savesettings();
				}
				MessageBox.Show(__main_getdescbycode(status), "Ошибка", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error, System.Windows.Forms.MessageBoxDefaultButton.Button1);
				result = "";
			}
			catch (System.Exception ex)
			{
				ShowError(ex, "__main_errortree");
				result = "";
			}
			return result;
		}
		/// <summary>
		/// Animates the status label by cycling its trailing dots: text ending in "..." loses those
		/// three characters and any other ending gets one dot, so "Wait" becomes "Wait.", "Wait..",
		/// "Wait..." and then "Wait" again.
		/// </summary>
		private string __status_statustimer_tick()
		{
			try
			{
				bool handled = false;
				// ending is the label's last three characters, read from the control registered as
				// StatusText on the status form.
				string ending = this.Other.SubString(((Dbasic.EnhancedControls.CEnhancedLabel)htControls["_" + Dbasic.Other.FixRuntimeControlName("StatusText", "status").ToLower(cul)]).Text, (int)(((Dbasic.EnhancedControls.CEnhancedLabel)htControls["_" + Dbasic.Other.FixRuntimeControlName("StatusText", "status").ToLower(cul)]).Text.Length - 3d), 3);
				while (true)
				{
					if (ending == "...")
					{
						((Dbasic.EnhancedControls.CEnhancedLabel)htControls["_" + Dbasic.Other.FixRuntimeControlName("StatusText", "status").ToLower(cul)]).Text = this.Other.SubString(((Dbasic.EnhancedControls.CEnhancedLabel)htControls["_" + Dbasic.Other.FixRuntimeControlName("StatusText", "status").ToLower(cul)]).Text, 0, (int)(((Dbasic.EnhancedControls.CEnhancedLabel)htControls["_" + Dbasic.Other.FixRuntimeControlName("StatusText", "status").ToLower(cul)]).Text.Length - 3d));
						handled = true;
					}
					else if (ending == ".")
					{
						((Dbasic.EnhancedControls.CEnhancedLabel)htControls["_" + Dbasic.Other.FixRuntimeControlName("StatusText", "status").ToLower(cul)]).Text = ((Dbasic.EnhancedControls.CEnhancedLabel)htControls["_" + Dbasic.Other.FixRuntimeControlName("StatusText", "status").ToLower(cul)]).Text + ".";
						handled = true;
					}
					else if (ending == "..")
					{
						((Dbasic.EnhancedControls.CEnhancedLabel)htControls["_" + Dbasic.Other.FixRuntimeControlName("StatusText", "status").ToLower(cul)]).Text = ((Dbasic.EnhancedControls.CEnhancedLabel)htControls["_" + Dbasic.Other.FixRuntimeControlName("StatusText", "status").ToLower(cul)]).Text + ".";
						handled = true;
					}
					else
					{
						// An empty ending is replaced by "0" and re-checked, which lands in this
						// branch again and appends a dot.
						if (ending == "")
						{
							ending = "0";
							continue;
						}
						((Dbasic.EnhancedControls.CEnhancedLabel)htControls["_" + Dbasic.Other.FixRuntimeControlName("StatusText", "status").ToLower(cul)]).Text = ((Dbasic.EnhancedControls.CEnhancedLabel)htControls["_" + Dbasic.Other.FixRuntimeControlName("StatusText", "status").ToLower(cul)]).Text + ".";
						handled = true;
					}
					if (handled || !(ending == ""))
					{
						break;
					}
					ending = "0";
				}
				return "";
			}
			catch (System.Exception ex)
			{
				ShowError(ex, "__status_statustimer_tick");
				return "";
			}
		}
		/// <summary>
		/// __settings_savesettings writes whatever the var__core_ fields hold after
		/// __settings_loadsettings("false") has run, so the two calls must stay in this order
		/// before the form closes.
		/// </summary>
		private string __settings_mnsave_click()
		{
			try
			{
				__settings_loadsettings("false");
				__settings_savesettings();
				__settings_formsettings.close();
				return "";
			}
			catch (System.Exception ex)
			{
				ShowError(ex, "__settings_mnsave_click");
				return "";
			}
		}
		/// <summary>
		/// Appends the inner text of each successive &lt;tag&gt;...&lt;/tag&gt; block in the string
		/// to __journal_xmllist; var__xml_xmlnames is only reset to an empty array here.
		/// </summary>
		private string __xml_getxmlnamearray(string var__xml_str, string var__xml_tagname)
		{
			string start = "";
			string end = "";
			string item = "";
			string result;
			try
			{
				start = "0";
				end = "0";
				var__xml_xmlnames = new string[]
				{};
				while (true)
				{
					// Each search for an opening tag starts at the previous closing tag; with tag
					// "sms" and "<sms>A</sms><sms>B</sms>", start 0 and end 6 give item "A" (from
					// 5, length 1), then start 12 and end 18 give "B", then -1 stops the loop.
					start = var__xml_str.IndexOf("<" + var__xml_tagname + ">", (int)(end == "" ? 0d : double.Parse(end, cul))).ToString(cul);
					if (LCompareEqual(start, "-1"))
					{
						break;
					}
					end = var__xml_str.IndexOf("</" + var__xml_tagname + ">", (int)(start == "" ? 0d : double.Parse(start, cul))).ToString(cul);
					// The offset adds the tag length plus 2 for the angle brackets, so the item
					// excludes the opening tag and ends just before the closing one.
					item = this.Other.SubString(var__xml_str, (int)((start == "" ? 0d : double.Parse(start, cul)) + var__xml_tagname.Length + 2d), (int)((end == "" ? 0d : double.Parse(end, cul)) - (start == "" ? 0d : double.Parse(start, cul)) - (var__xml_tagname.Length + 2d)));
					__journal_xmllist.Add(item);
				}
				result = "";
			}
			catch (System.Exception ex)
			{
				ShowError(ex, "__xml_getxmlnamearray");
				result = "";
			}
			return result;
		}
		/// <summary>
		/// Hides the status panel, then routes a non-empty server reply to the handler for its root
		/// element name.
		/// </summary>
		private string __main_serverresponse()
		{
			bool handled;
			string command, result;
			try
			{
				__status_close();
				if (var__core_result.Length == 0)
				{
					return "";
				}
				handled = false;
				// The command is the reply's root name as given by __xml_getxmlname, compared
				// exactly against the six known names.
				command = __xml_getxmlname(var__core_result);
				while (true)
				{
					if (command == "Send")
					{
						__main_sendtree();
						handled = true;
					}
					else if (command == "Registration")
					{
						__main_registrationtree();
						handled = true;
					}
					else if (command == "GetCredits")
					{
						__main_getcreditstree();
						handled = true;
					}
					else if (command == "GetStatus")
					{
						__main_getstatustree();
						handled = true;
					}
					else if (command == "GetUpdate")
					{
						__main_getupdatetree();
						handled = true;
					}
					else if (command == "Error")
					{
						__main_errortree();
						handled = true;
					}
					else
					{
						// An empty name is replaced by "0" and re-checked, which reaches this
						// branch again and reports it as unrecognised.
						if (command == "")
						{
							command = "0";
							continue;
						}
						// For an unknown command the method returns the message box result as
						// text, "1" for OK, instead of the usual empty string.
						return ((int)MessageBox.Show("Команда не распознана:\r\n" + __xml_getxmlname(var__core_result), "Ошибка", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error, System.Windows.Forms.MessageBoxDefaultButton.Button1)).ToString(cul);
					}
					if (handled || !(command == ""))
					{
						break;
					}
					command = "0";
				}
				result = "";
			}
			catch (System.Exception ex)
			{
				ShowError(ex, "__main_serverresponse");
				result = "";
			}
			return result;
		}
		/// <summary>
		/// Runs once the download stream completes: stops the progress timer and launches the
		/// downloaded .cab file in b4pdir through this.Other.Shell.
		/// </summary>
		private string __update_updateresponse_stream()
		{
			string result;
			try
			{
				MessageBox.Show("Файл успешно загружен.\r\nСейчас будет произведено обновление программы.", "", MessageBoxButtons.OK, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
				__update_timer1.Enabled = false;
				this.Other.Shell(b4pdir + "\\SMSPuller.cab", "");
				result = "";
			}
			catch (System.Exception ex)
			{
				ShowError(ex, "__update_updateresponse_stream");
				result = "";
			}
			return result;
		}
		/// <summary>
		/// Returns to the send form and closes the registration form.
		/// </summary>
		private string __registration_mncancel_click()
		{
			try
			{
				__main_formsend.show();
				__registration_formregister.close();
				return "";
			}
			catch (System.Exception ex)
			{
				ShowError(ex, "__registration_mncancel_click");
				return "";
			}
		}
		/// <summary>
		/// Shows download progress in kilobytes; Math.Round uses banker's rounding, so 1536 bytes
		/// (1.5) gives 2 and 2560 bytes (2.5) gives 2.
		/// </summary>
		private string __update_timer1_tick()
		{
			try
			{
				__update_bar.Value = (int)System.Math.Round(__update_updateresponse.DownloadedBytes / 1024d, 0);
				return "";
			}
			catch (System.Exception ex)
			{
				ShowError(ex, "__update_timer1_tick");
				return "";
			}
		}
		/// <summary>
		/// When var__update_cancel is "false" this starts the download, otherwise it cancels the
		/// running one and resets the flag, timer and bar.
		/// </summary>
		private string __update_menuitemright_click()
		{
			string result;
			try
			{
				if (LCompareEqual(var__update_cancel, "false"))
				{
					System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
					htControls.Remove("__update_updaterequest");
					__update_updaterequest = new HTTP.WebRequest(var__update_downloadurl);
					htControls.Add("__update_updaterequest", __update_updaterequest);
					if (!CEnhancedObject.htObjectNames.Contains(__update_updaterequest))
					{
						CEnhancedObject.htObjectNames.Add(__update_updaterequest, "__update_updaterequest");
					}
					// The Response and Stream events of the new request and response objects both
					// go to CEnhancedObject.HandleLibraryEvent, and they are attached before
					// GetAsyncResponse starts the request.
					__update_updaterequest.Response += new System.EventHandler(CEnhancedObject.HandleLibraryEvent);
					htControls.Remove("__update_updateresponse");
					__update_updateresponse = new HTTP.WebResponse();
					htControls.Add("__update_updateresponse", __update_updateresponse);
					if (!CEnhancedObject.htObjectNames.Contains(__update_updateresponse))
					{
						CEnhancedObject.htObjectNames.Add(__update_updateresponse, "__update_updateresponse");
					}
					__update_updateresponse.Stream += new System.EventHandler(CEnhancedObject.HandleLibraryEvent);
					__update_updaterequest.GetAsyncResponse();
				}
				else
				{
					__update_updateresponse.CancelStream = true;
					__update_timer1.Enabled = false;
					var__update_cancel = "false";
					__update_bar.Value = 0;
					MessageBox.Show("Обновление было прервано", "", MessageBoxButtons.OK, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
				}
				result = "";
			}
			catch (System.Exception ex)
			{
				ShowError(ex, "__update_menuitemright_click");
				result = "";
			}
			return result;
		}
		/// <summary>
		/// Stops the status timer and hides the status panel; __main_serverresponse calls this
		/// first so the dot animation ends when a reply arrives.
		/// </summary>
		private string __status_close()
		{
			try
			{
				((Dbasic.EnhancedControls.CEnhancedTimer)htControls["_" + Dbasic.Other.FixRuntimeControlName("StatusTimer", "status").ToLower(cul)]).Enabled = false;
				((Dbasic.EnhancedControls.CEnhancedPanel)htControls["_" + Dbasic.Other.FixRuntimeControlName("StatusPanel", "status").ToLower(cul)]).Visible = false;
				return "";
			}
			catch (System.Exception ex)
			{
				ShowError(ex, "__status_close");
				return "";
			}
		}
		/// <summary>
		/// Appends one element on a new line, so __xml_addelement("", "Version", "3") returns
		/// "\r\n&lt;Version&gt;3&lt;/Version&gt;".
		/// </summary>
		private string __xml_addelement(string var__xml_reference, string var__xml_tagname, string var__xml_value)
		{
			string result;
			try
			{
				result = var__xml_reference + "\r\n<" + var__xml_tagname + ">" + var__xml_value + "</" + var__xml_tagname + ">";
			}
			catch (System.Exception ex)
			{
				ShowError(ex, "__xml_addelement");
				result = "";
			}
			return result;
		}
	}
}
