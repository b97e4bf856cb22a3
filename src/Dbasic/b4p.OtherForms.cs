using System;
using System.Drawing;
using System.Windows.Forms;
using Dbasic.EnhancedControls;
namespace Dbasic
{
	public partial class b4p
	{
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
				last = ((System.Array)var__screen_controls).GetLength(0) - 1d;
				counter = double.Parse(index, (System.IFormatProvider)cul);
				while (counter <= last)
				{
					handled = false;
					string name = ((string[])var__screen_controls)[(int)(index == "" ? 0d : double.Parse(index, (System.IFormatProvider)cul))];
					controlType = this.Other.ControlType("screen", name == null ? "" : name);
					while (true)
					{
						if (controlType == "ListBox" || controlType == "NumUpDown" || controlType == "Button" || controlType == "TextBox" || controlType == "Label" || controlType == "ComboBox" || controlType == "Panel" || controlType == "RadioBtn" || controlType == "Table" || controlType == "ImageButton" || controlType == "CheckBox" || controlType == "Image")
						{
							System.Windows.Forms.Control control = (System.Windows.Forms.Control)htControls[(object)("_" + Dbasic.Other.FixRuntimeControlName(name == null ? "" : name, "screen").ToLower(cul))];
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
					double next = counter = counter + 1d;
					index = next.ToString((System.IFormatProvider)cul);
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
				counter = double.Parse(index, (System.IFormatProvider)cul);
				while (counter <= last)
				{
					if (__journal_xmllist[(int)(index == "" ? 0d : double.Parse(index, (System.IFormatProvider)cul))].ToString().IndexOf("<smsid>" + var__xml_smsid + "</smsid>", 0) > -1d)
					{
						record = this.Other.SubString(__journal_xmllist[(int)(index == "" ? 0d : double.Parse(index, (System.IFormatProvider)cul))].ToString(), 0, __journal_xmllist[(int)(index == "" ? 0d : double.Parse(index, (System.IFormatProvider)cul))].ToString().IndexOf("<status>", 0));
						record = record + "<status>" + var_status + "</status>\r\n";
						__journal_xmllist[(int)(index == "" ? 0d : double.Parse(index, (System.IFormatProvider)cul))] = (object)record;
					}
					double next = counter = counter + 1d;
					index = next.ToString((System.IFormatProvider)cul);
				}
				htStreams.Add((object)"_xml_c", (object)new CStreamWriter(System.IO.Path.Combine(b4pdir, b4pdir + "\\journal.xml"), false, System.Text.Encoding.UTF8));
				((System.IO.StreamWriter)htStreams[(object)"_xml_c"]).WriteLine(__xml_addheader());
				index = "0";
				lastWrite = __journal_xmllist.Count - 1d;
				writeCounter = double.Parse(index, (System.IFormatProvider)cul);
				while (writeCounter <= lastWrite)
				{
					((System.IO.StreamWriter)htStreams[(object)"_xml_c"]).WriteLine("<sms>" + __journal_xmllist[(int)(index == "" ? 0d : double.Parse(index, (System.IFormatProvider)cul))].ToString() + "</sms>");
					double nextWrite = writeCounter = writeCounter + 1d;
					index = nextWrite.ToString((System.IFormatProvider)cul);
				}
				if (htStreams.Contains((object)"_xml_c"))
				{
					((IStream)htStreams[(object)"_xml_c"]).Close();
					htStreams.Remove((object)"_xml_c");
					System.GC.Collect();
				}
				result = "";
			}
			catch (System.Exception ex)
			{
				if (htStreams.Contains((object)"_xml_c"))
				{
					IStream failed = (IStream)htStreams[(object)"_xml_c"];
					htStreams.Remove((object)"_xml_c");
					failed.Close();
				}
				ShowError(ex, "__xml_setxmlstatus");
				result = "";
			}
			return result;
		}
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
		private string __journal_xmlparse()
		{
			string content = "";
			string result;
			try
			{
				if (System.IO.File.Exists(System.IO.Path.Combine(b4pdir, b4pdir + "\\journal.xml")).ToString((System.IFormatProvider)cul).ToLower(cul).ToLower(cul) == "true")
				{
					htStreams.Add((object)"_journal_c", (object)new CStreamReader(System.IO.Path.Combine(b4pdir, b4pdir + "\\journal.xml"), System.Text.Encoding.UTF8));
					content = ((System.IO.StreamReader)htStreams[(object)"_journal_c"]).ReadToEnd();
					if (htStreams.Contains((object)"_journal_c"))
					{
						((IStream)htStreams[(object)"_journal_c"]).Close();
						htStreams.Remove((object)"_journal_c");
						System.GC.Collect();
					}
				}
				else
				{
					htStreams.Add((object)"_journal_c", (object)new CStreamWriter(System.IO.Path.Combine(b4pdir, b4pdir + "\\journal.xml"), false, System.Text.Encoding.UTF8));
					content = __xml_addheader();
					((System.IO.StreamWriter)htStreams[(object)"_journal_c"]).WriteLine(content);
					if (htStreams.Contains((object)"_journal_c"))
					{
						((IStream)htStreams[(object)"_journal_c"]).Close();
						htStreams.Remove((object)"_journal_c");
						System.GC.Collect();
					}
				}
				__journal_xmllist.Clear();
				__xml_getxmlnamearray(content, "sms");
				result = "";
			}
			catch (System.Exception ex)
			{
				if (htStreams.Contains((object)"_journal_c"))
				{
					IStream failed = (IStream)htStreams[(object)"_journal_c"];
					htStreams.Remove((object)"_journal_c");
					failed.Close();
				}
				ShowError(ex, "__journal_xmlparse");
				result = "";
			}
			return result;
		}
		private string __settings_savesettings()
		{
			try
			{
				System.Windows.Forms.Cursor.Current = bool.Parse("true".ToLower(cul)) ? System.Windows.Forms.Cursors.WaitCursor : System.Windows.Forms.Cursors.Default;
				htControls.Remove((object)"__xml_wtr");
				__xml_wtr = new XML.XMLWriter();
				htControls.Add((object)"__xml_wtr", (object)__xml_wtr);
				if (!CEnhancedObject.htObjectNames.Contains((object)__xml_wtr))
				{
					CEnhancedObject.htObjectNames.Add((object)__xml_wtr, (object)"__xml_wtr");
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
				System.Windows.Forms.Cursor.Current = bool.Parse("false".ToLower(cul)) ? System.Windows.Forms.Cursors.WaitCursor : System.Windows.Forms.Cursors.Default;
				return "";
			}
			catch (System.Exception ex)
			{
				ShowError(ex, "__settings_savesettings");
				return "";
			}
		}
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
		private string __settings_chkuseproxy_click()
		{
			string result;
			try
			{
				if (__settings_chkuseproxy.Checked.ToString((System.IFormatProvider)cul).ToLower(cul) == "true")
				{
					var__core_useproxy = "true";
					((System.Windows.Forms.Control)__settings_txtproxyhost).Enabled = bool.Parse("true".ToLower(cul));
					((System.Windows.Forms.Control)__settings_txtproxyport).Enabled = bool.Parse("true".ToLower(cul));
					((System.Windows.Forms.Control)__settings_txtproxylogin).Enabled = bool.Parse("true".ToLower(cul));
					((System.Windows.Forms.Control)__settings_txtproxypassword).Enabled = bool.Parse("true".ToLower(cul));
				}
				else
				{
					var__core_useproxy = "false";
					((System.Windows.Forms.Control)__settings_txtproxyhost).Enabled = bool.Parse("false".ToLower(cul));
					((System.Windows.Forms.Control)__settings_txtproxyport).Enabled = bool.Parse("false".ToLower(cul));
					((System.Windows.Forms.Control)__settings_txtproxylogin).Enabled = bool.Parse("false".ToLower(cul));
					((System.Windows.Forms.Control)__settings_txtproxypassword).Enabled = bool.Parse("false".ToLower(cul));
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
				System.Windows.Forms.Cursor.Current = bool.Parse("true".ToLower(cul)) ? System.Windows.Forms.Cursors.WaitCursor : System.Windows.Forms.Cursors.Default;
				index = "0";
				last = __journal_xmllist.Count - 1d;
				counter = double.Parse(index, (System.IFormatProvider)cul);
				while (counter <= last)
				{
					to = __xml_getxmltag(__journal_xmllist[(int)(index == "" ? 0d : double.Parse(index, (System.IFormatProvider)cul))].ToString(), "to");
					from = __xml_getxmltag(__journal_xmllist[(int)(index == "" ? 0d : double.Parse(index, (System.IFormatProvider)cul))].ToString(), "from");
					message = __xml_getxmltag(__journal_xmllist[(int)(index == "" ? 0d : double.Parse(index, (System.IFormatProvider)cul))].ToString(), "message");
					date = __xml_getxmltag(__journal_xmllist[(int)(index == "" ? 0d : double.Parse(index, (System.IFormatProvider)cul))].ToString(), "date");
					status = __xml_getxmltag(__journal_xmllist[(int)(index == "" ? 0d : double.Parse(index, (System.IFormatProvider)cul))].ToString(), "status");
					__journal_addrecord(to, from, message, date, status);
					double next = counter = counter + 1d;
					index = next.ToString((System.IFormatProvider)cul);
				}
				System.Windows.Forms.Cursor.Current = bool.Parse("false".ToLower(cul)) ? System.Windows.Forms.Cursors.WaitCursor : System.Windows.Forms.Cursors.Default;
				result = "";
			}
			catch (System.Exception ex)
			{
				ShowError(ex, "__journal_createscreen");
				result = "";
			}
			return result;
		}
		private string __update_show()
		{
			try
			{
				__update_formupdate.show();
				((System.Windows.Forms.Control)__update_lblversion).Text = "Ваша версия: " + var__main_versionnum;
				if (LCompareEqual(var__main_vga, "1"))
				{
					htControls.Remove((object)"__update_bar");
					__update_bar = new ProgressBar.ProgressBar(CEnhancedObject.GetControlStringOrRef("update", "FormUpdate"), 5, 246, 230, 20);
					htControls.Add((object)"__update_bar", (object)__update_bar);
					if (!CEnhancedObject.htObjectNames.Contains((object)__update_bar))
					{
						CEnhancedObject.htObjectNames.Add((object)__update_bar, (object)"__update_bar");
					}
				}
				else
				{
					htControls.Remove((object)"__update_bar");
					__update_bar = new ProgressBar.ProgressBar(CEnhancedObject.GetControlStringOrRef("update", "FormUpdate"), 10, 492, 460, 40);
					htControls.Add((object)"__update_bar", (object)__update_bar);
					if (!CEnhancedObject.htObjectNames.Contains((object)__update_bar))
					{
						CEnhancedObject.htObjectNames.Add((object)__update_bar, (object)"__update_bar");
					}
				}
				__update_bar.Minimum = 0;
				return "";
			}
			catch (System.Exception ex)
			{
				ShowError(ex, "__update_show");
				return "";
			}
		}
		private string __main_mnhelp_click()
		{
			string result;
			try
			{
				if (System.IO.File.Exists(System.IO.Path.Combine(b4pdir, b4pdir + "/help/help.html")).ToString((System.IFormatProvider)cul).ToLower(cul).ToLower(cul) == "true")
				{
					this.Other.Shell(b4pdir + "/help/help.html", "");
				}
				else
				{
					((int)MessageBox.Show("Файл справки не найден.\r\nПожалуйста, переустановите программу.", "", MessageBoxButtons.OK, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1)).ToString((System.IFormatProvider)cul);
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
		private string __xml_createxml(string var__xml_referense, string var__xml_name)
		{
			string result;
			try
			{
				string[] parts = new string[8];
				parts[0] = __xml_addheader();
				parts[1] = "\r\n<";
				parts[2] = var__xml_name;
				parts[3] = ">";
				parts[4] = var__xml_referense;
				parts[5] = "\r\n</";
				parts[6] = var__xml_name;
				parts[7] = ">";
				result = string.Concat(parts);
			}
			catch (System.Exception ex)
			{
				ShowError(ex, "__xml_createxml");
				result = "";
			}
			return result;
		}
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
		private string __registration_validate()
		{
			string errors = "";
			string result;
			try
			{
				if (((System.Windows.Forms.Control)__registration_txtemail).Text.Length.ToString((System.IFormatProvider)cul) == "0" || ((System.Windows.Forms.Control)__registration_txtpass).Text.Length.ToString((System.IFormatProvider)cul) == "0")
				{
					result = "Заполните все поля.";
				}
				else
				{
					if (__registration_regexemail.IsMatch(((System.Windows.Forms.Control)__registration_txtemail).Text).ToString((System.IFormatProvider)cul).ToLower(cul) == "false")
					{
						errors = "Недопустимый Email.\r\n";
					}
					if (__registration_regexpassword.IsMatch(((System.Windows.Forms.Control)__registration_txtpass).Text).ToString((System.IFormatProvider)cul).ToLower(cul) == "false")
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
		private string __main_errortree()
		{
			string status = "";
			string result;
			try
			{
				status = __xml_getxmltag(var__core_result, "Status");
				if (LCompareEqual(status, "301"))
				{
					((System.Windows.Forms.Control)__main_lblcreditscounter).Text = "0";
					var__core_credits = "0";
					__settings_savesettings();
				}
				((int)MessageBox.Show(__main_getdescbycode(status), "Ошибка", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error, System.Windows.Forms.MessageBoxDefaultButton.Button1)).ToString((System.IFormatProvider)cul);
				result = "";
			}
			catch (System.Exception ex)
			{
				ShowError(ex, "__main_errortree");
				result = "";
			}
			return result;
		}
		private string __status_statustimer_tick()
		{
			try
			{
				bool handled = false;
				string ending = this.Other.SubString(((System.Windows.Forms.Control)(Dbasic.EnhancedControls.CEnhancedLabel)htControls[(object)("_" + Dbasic.Other.FixRuntimeControlName("StatusText", "status").ToLower(cul))]).Text, (int)(((System.Windows.Forms.Control)(Dbasic.EnhancedControls.CEnhancedLabel)htControls[(object)("_" + Dbasic.Other.FixRuntimeControlName("StatusText", "status").ToLower(cul))]).Text.Length - 3d), 3);
				while (true)
				{
					if (ending == "...")
					{
						((System.Windows.Forms.Control)(Dbasic.EnhancedControls.CEnhancedLabel)htControls[(object)("_" + Dbasic.Other.FixRuntimeControlName("StatusText", "status").ToLower(cul))]).Text = this.Other.SubString(((System.Windows.Forms.Control)(Dbasic.EnhancedControls.CEnhancedLabel)htControls[(object)("_" + Dbasic.Other.FixRuntimeControlName("StatusText", "status").ToLower(cul))]).Text, 0, (int)(((System.Windows.Forms.Control)(Dbasic.EnhancedControls.CEnhancedLabel)htControls[(object)("_" + Dbasic.Other.FixRuntimeControlName("StatusText", "status").ToLower(cul))]).Text.Length - 3d));
						handled = true;
					}
					else if (ending == ".")
					{
						((System.Windows.Forms.Control)(Dbasic.EnhancedControls.CEnhancedLabel)htControls[(object)("_" + Dbasic.Other.FixRuntimeControlName("StatusText", "status").ToLower(cul))]).Text = ((System.Windows.Forms.Control)(Dbasic.EnhancedControls.CEnhancedLabel)htControls[(object)("_" + Dbasic.Other.FixRuntimeControlName("StatusText", "status").ToLower(cul))]).Text + ".";
						handled = true;
					}
					else if (ending == "..")
					{
						((System.Windows.Forms.Control)(Dbasic.EnhancedControls.CEnhancedLabel)htControls[(object)("_" + Dbasic.Other.FixRuntimeControlName("StatusText", "status").ToLower(cul))]).Text = ((System.Windows.Forms.Control)(Dbasic.EnhancedControls.CEnhancedLabel)htControls[(object)("_" + Dbasic.Other.FixRuntimeControlName("StatusText", "status").ToLower(cul))]).Text + ".";
						handled = true;
					}
					else
					{
						if (ending == "")
						{
							ending = "0";
							continue;
						}
						((System.Windows.Forms.Control)(Dbasic.EnhancedControls.CEnhancedLabel)htControls[(object)("_" + Dbasic.Other.FixRuntimeControlName("StatusText", "status").ToLower(cul))]).Text = ((System.Windows.Forms.Control)(Dbasic.EnhancedControls.CEnhancedLabel)htControls[(object)("_" + Dbasic.Other.FixRuntimeControlName("StatusText", "status").ToLower(cul))]).Text + ".";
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
				while ("true".ToLower(cul) == "true")
				{
					start = var__xml_str.IndexOf("<" + var__xml_tagname + ">", (int)(end == "" ? 0d : double.Parse(end, (System.IFormatProvider)cul))).ToString((System.IFormatProvider)cul);
					if (LCompareEqual(start, (-1d).ToString((System.IFormatProvider)cul)))
					{
						break;
					}
					end = var__xml_str.IndexOf("</" + var__xml_tagname + ">", (int)(start == "" ? 0d : double.Parse(start, (System.IFormatProvider)cul))).ToString((System.IFormatProvider)cul);
					item = this.Other.SubString(var__xml_str, (int)((start == "" ? 0d : double.Parse(start, (System.IFormatProvider)cul)) + var__xml_tagname.Length + 2d), (int)((end == "" ? 0d : double.Parse(end, (System.IFormatProvider)cul)) - (start == "" ? 0d : double.Parse(start, (System.IFormatProvider)cul)) - (var__xml_tagname.Length + 2d)));
					__journal_xmllist.Add((object)item);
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
		private string __main_serverresponse()
		{
			bool handled;
			string command, result;
			try
			{
				__status_close();
				if (var__core_result.Length.ToString((System.IFormatProvider)cul) == "0")
				{
					return "";
				}
				handled = false;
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
						if (command == "")
						{
							command = "0";
							continue;
						}
						return ((int)MessageBox.Show("Команда не распознана:\r\n" + __xml_getxmlname(var__core_result), "Ошибка", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error, System.Windows.Forms.MessageBoxDefaultButton.Button1)).ToString((System.IFormatProvider)cul);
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
		private string __update_updateresponse_stream()
		{
			string result;
			try
			{
				((int)MessageBox.Show("Файл успешно загружен.\r\nСейчас будет произведено обновление программы.", "", MessageBoxButtons.OK, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1)).ToString((System.IFormatProvider)cul);
				__update_timer1.Enabled = bool.Parse("false".ToLower(cul));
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
		private string __update_menuitemright_click()
		{
			string result;
			try
			{
				if (LCompareEqual(var__update_cancel, "false"))
				{
					System.Windows.Forms.Cursor.Current = bool.Parse("true".ToLower(cul)) ? System.Windows.Forms.Cursors.WaitCursor : System.Windows.Forms.Cursors.Default;
					htControls.Remove((object)"__update_updaterequest");
					__update_updaterequest = new HTTP.WebRequest(var__update_downloadurl);
					htControls.Add((object)"__update_updaterequest", (object)__update_updaterequest);
					if (!CEnhancedObject.htObjectNames.Contains((object)__update_updaterequest))
					{
						CEnhancedObject.htObjectNames.Add((object)__update_updaterequest, (object)"__update_updaterequest");
					}
					__update_updaterequest.Response += new System.EventHandler(CEnhancedObject.HandleLibraryEvent);
					htControls.Remove((object)"__update_updateresponse");
					__update_updateresponse = new HTTP.WebResponse();
					htControls.Add((object)"__update_updateresponse", (object)__update_updateresponse);
					if (!CEnhancedObject.htObjectNames.Contains((object)__update_updateresponse))
					{
						CEnhancedObject.htObjectNames.Add((object)__update_updateresponse, (object)"__update_updateresponse");
					}
					__update_updateresponse.Stream += new System.EventHandler(CEnhancedObject.HandleLibraryEvent);
					__update_updaterequest.GetAsyncResponse();
				}
				else
				{
					__update_updateresponse.CancelStream = bool.Parse("true".ToLower(cul));
					__update_timer1.Enabled = bool.Parse("false".ToLower(cul));
					var__update_cancel = "false";
					__update_bar.Value = 0;
					((int)MessageBox.Show("Обновление было прервано", "", MessageBoxButtons.OK, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1)).ToString((System.IFormatProvider)cul);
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
		private string __status_close()
		{
			try
			{
				((Dbasic.EnhancedControls.CEnhancedTimer)htControls[(object)("_" + Dbasic.Other.FixRuntimeControlName("StatusTimer", "status").ToLower(cul))]).Enabled = bool.Parse("false".ToLower(cul));
				((System.Windows.Forms.Control)(Dbasic.EnhancedControls.CEnhancedPanel)htControls[(object)("_" + Dbasic.Other.FixRuntimeControlName("StatusPanel", "status").ToLower(cul))]).Visible = bool.Parse("false".ToLower(cul));
				return "";
			}
			catch (System.Exception ex)
			{
				ShowError(ex, "__status_close");
				return "";
			}
		}
		private string __xml_addelement(string var__xml_referense, string var__xml_tagname, string var__xml_value)
		{
			string result;
			try
			{
				string[] parts = new string[8];
				parts[0] = var__xml_referense;
				parts[1] = "\r\n<";
				parts[2] = var__xml_tagname;
				parts[3] = ">";
				parts[4] = var__xml_value;
				parts[5] = "</";
				parts[6] = var__xml_tagname;
				parts[7] = ">";
				result = string.Concat(parts);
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
