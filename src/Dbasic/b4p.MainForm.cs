/*
 * Runs the main screen of an SMS-sending client and its request and reply round trips to a server.
 * __main_app_start creates the shared helper objects, sets input limits and picks the screen
 * layout. Button handlers build an XML body into var__core_postdata, set var__core_posturl and
 * call __core_post. The reply passes through __core_request_response and __core_response_stream
 * into var__core_result, which __main_sendtree, __main_getstatustree and __main_getupdatetree read
 * their fields from. Sent messages are journalled with status 403, and the journal refresh queries
 * those entries one request at a time, chaining through var__journal_from and var__journal_next.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Microsoft.WindowsMobile;
using Microsoft.WindowsMobile.PocketOutlook;

namespace Dbasic {
  public partial class b4p {
    /// <summary>
    /// Later handlers depend on the objects created here: __main_flb,
    /// __main_regexpreparephonenumber and __main_obj. Each helper follows one pattern. Any old
    /// entry of that name is dropped from htControls, the object is created and added back under
    /// the name, and the object-to-name pair is put in CEnhancedObject.htObjectNames if not already
    /// there.
    /// </summary>
    private string __main_app_start() {
      try {
        this.__main_formsend.show();
        htControls.Remove("__main_flb") ;
        // The FormLib wraps the FormSend form. Its Resize event, like every library event wired in
        // this method, goes to the shared CEnhancedObject.HandleLibraryEvent rather than to a
        // method of this class.
        this.__main_flb = new FormLib.FormLib((System.Windows.Forms.Form)CEnhancedObject.GetControlStringOrRef("main","FormSend"),this) ; htControls.Add("__main_flb",this.__main_flb) ; if (!CEnhancedObject.htObjectNames.Contains(this.__main_flb)) CEnhancedObject.htObjectNames.Add(this.__main_flb,"__main_flb") ; 
        this.__main_flb.Resize += new EventHandler(CEnhancedObject.HandleLibraryEvent) ;
        htControls.Remove("__main_regexmessage") ;
        // Matches any single lowercase Cyrillic letter in the code-point range а to я. The letter
        // ё lies outside that range.
        this.__main_regexmessage = new Regex.Regex("[а-я]",true,false) ; htControls.Add("__main_regexmessage",this.__main_regexmessage) ; if (!CEnhancedObject.htObjectNames.Contains(this.__main_regexmessage)) CEnhancedObject.htObjectNames.Add(this.__main_regexmessage,"__main_regexmessage") ; 
        htControls.Remove("__main_regexfromphone") ;
        this.__main_regexfromphone = new Regex.Regex("[^(a-z\\d\\.)]",true,false) ; htControls.Add("__main_regexfromphone",this.__main_regexfromphone) ; if (!CEnhancedObject.htObjectNames.Contains(this.__main_regexfromphone)) CEnhancedObject.htObjectNames.Add(this.__main_regexfromphone,"__main_regexfromphone") ; 
        htControls.Remove("__main_regexpreparephonenumber") ;
        // Matches every character that is not an ASCII digit. __main_btncontact_click replaces
        // these with nothing to reduce a contact's number to digits.
        this.__main_regexpreparephonenumber = new Regex.Regex("[^0-9]") ; htControls.Add("__main_regexpreparephonenumber",this.__main_regexpreparephonenumber) ; if (!CEnhancedObject.htObjectNames.Contains(this.__main_regexpreparephonenumber)) CEnhancedObject.htObjectNames.Add(this.__main_regexpreparephonenumber,"__main_regexpreparephonenumber") ; 
        this.__settings_readsettings();
        this.__main_lblcreditscounter.Text = this.var__core_credits;
        htControls.Remove("__main_obj") ;
        // One Door.Object is retargeted with FromControl before each SetProperty, so each
        // MaxLength lands on the control attached just before it: 15 characters for the recipient,
        // 11 for the sender and 1438 for the message text.
        this.__main_obj = new Door.Object(false) ; htControls.Add("__main_obj",this.__main_obj) ; if (!CEnhancedObject.htObjectNames.Contains(this.__main_obj)) CEnhancedObject.htObjectNames.Add(this.__main_obj,"__main_obj") ; 
        this.__main_obj.FromControl((Control)CEnhancedObject.GetControlStringOrRef("main","txtToPhone"));
        this.__main_obj.SetProperty("MaxLength","15");
        this.__main_obj.FromControl((Control)CEnhancedObject.GetControlStringOrRef("main","txtFromPhone"));
        this.__main_obj.SetProperty("MaxLength","11");
        this.__main_obj.FromControl((Control)CEnhancedObject.GetControlStringOrRef("main","txtMessage"));
        this.__main_obj.SetProperty("MaxLength","1438");
        htControls.Remove("__main_letterscounter") ;
        // At this point __main_obj.Value refers to txtMessage, the last control attached, so this
        // TextChanged event follows edits to the message body.
        this.__main_letterscounter = new Door.Event(this.__main_obj.Value,"TextChanged") ; htControls.Add("__main_letterscounter",this.__main_letterscounter) ; if (!CEnhancedObject.htObjectNames.Contains(this.__main_letterscounter)) CEnhancedObject.htObjectNames.Add(this.__main_letterscounter,"__main_letterscounter") ; 
        this.__main_letterscounter.NewEvent += new EventHandler(CEnhancedObject.HandleLibraryEvent);
        // Screen height minus 52 pixels picks the layout. A 640-pixel-high screen gives 588 and
        // switches to the VGA layout; a 320-pixel one gives 268 and keeps the default.
        // __screen_resize runs either way.
        if ((System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height-52)>400) {
          this.__screen_changetovga();
        }
        this.__screen_resize();
        return "";
      }
      catch (System.Exception err) {
        this.ShowError(err,"__main_app_start");
        return "";
      }
    }
    private string __main_getupdatetree() {
      string var__update_size = "";
      string var__update_whatsnew = "";
      string var__update_newversion = "";
      try {
        htControls.Remove("__update_mainmenu") ;
        // Builds a two-item soft-key menu for the update form. Because of the remove-then-add
        // step, repeated update checks replace the previous menu objects under the same names.
        this.__update_mainmenu = new MainMenu.MainMenu(2) ; htControls.Add("__update_mainmenu",this.__update_mainmenu) ; if (!CEnhancedObject.htObjectNames.Contains(this.__update_mainmenu)) CEnhancedObject.htObjectNames.Add(this.__update_mainmenu,"__update_mainmenu") ; 
        htControls.Remove("__update_menuitemleft") ;
        this.__update_menuitemleft = new MainMenu.MenuItem() ; htControls.Add("__update_menuitemleft",this.__update_menuitemleft) ; if (!CEnhancedObject.htObjectNames.Contains(this.__update_menuitemleft)) CEnhancedObject.htObjectNames.Add(this.__update_menuitemleft,"__update_menuitemleft") ; 
        this.__update_menuitemleft.Click += new EventHandler(CEnhancedObject.HandleLibraryEvent);
        htControls.Remove("__update_menuitemright") ;
        this.__update_menuitemright = new MainMenu.MenuItem() ; htControls.Add("__update_menuitemright",this.__update_menuitemright) ; if (!CEnhancedObject.htObjectNames.Contains(this.__update_menuitemright)) CEnhancedObject.htObjectNames.Add(this.__update_menuitemright,"__update_menuitemright") ; 
        this.__update_menuitemright.Click += new EventHandler(CEnhancedObject.HandleLibraryEvent);
        // The entities &lt; and &gt; are unescaped before <br> becomes a line break; in the
        // reverse order an encoded &lt;br&gt; would stay as literal text. Example:
        // Fixes&lt;br&gt;New menu becomes Fixes, a CRLF, then New menu.
        var__update_whatsnew = this.__xml_getxmltag(this.var__core_result,"Description");
        var__update_whatsnew = var__update_whatsnew.Replace("&lt;","<");
        var__update_whatsnew = var__update_whatsnew.Replace("&gt;",">");
        var__update_whatsnew = var__update_whatsnew.Replace("<br>","\r\n");
        // The download link goes into the field var__update_downloadurl, so it outlives this
        // method, unlike the other values read here.
        this.var__update_downloadurl = this.__xml_getxmltag(this.var__core_result,"DownloadLink");
        var__update_newversion = this.__xml_getxmltag(this.var__core_result,"NewVersion");
        var__update_size = this.__xml_getxmltag(this.var__core_result,"Size");
        this.__update_txtwhatsnew.Text = var__update_whatsnew;
        this.__update_lbllastversion.Text = "Последняя версия: "+var__update_newversion;
        // Size arrives in bytes and is shown in kilobytes to two decimals, parsed and printed with
        // the culture cul. For example, 1536 shows as 1.5 and an empty tag as 0. A non-numeric tag
        // makes Double.Parse throw, which ends in ShowError.
        this.__update_lblsize.Text = "Размер: "+Math.Round((var__update_size==""?0:Double.Parse(var__update_size, cul))/1024,2).ToString(cul)+" кб.";
        this.__update_mainmenu.NewMainMenu();
        // The left item carries the cancel caption and the right item the install caption, in the
        // order they are added. The menu is attached to the update form only after both items are
        // in.
        this.__update_menuitemleft.NewMenuItem("Отмена",true,false,false,true);
        this.__update_mainmenu.AddMenuItem(this.__update_menuitemleft.ControlRef);
        this.__update_menuitemright.NewMenuItem("Установить",true,false,false,true);
        this.__update_mainmenu.AddMenuItem(this.__update_menuitemright.ControlRef);
        this.__update_mainmenu.AddMainMenu((Form)CEnhancedObject.GetControlStringOrRef("main","Update.FormUpdate"));
        return "";
      }
      catch (System.Exception err) {
        this.ShowError(err,"__main_getupdatetree");
        return "";
      }
    }
    private string __main_mnjournal_click() {
      try {
        this.__journal_show();
        return "";
      }
      catch (System.Exception err) {
        this.ShowError(err,"__main_mnjournal_click");
        return "";
      }
    }
    private string __main_btncontact_click() {
      string var__main_p = "";
      try {
        // Only an OK result from __choosecontact_show fills the recipient box; any other result
        // leaves it unchanged. The contact's mobile number loses every non-digit, so +12 (34) 5-6
        // becomes 123456.
        this.__choosecontact_initialize("Выберите контакт");
        if (this.__choosecontact_show() == "OK") {
          var__main_p = this.__choosecontact_selectedcontact.MobileTelephoneNumber;
          var__main_p = this.__main_regexpreparephonenumber.Replace(var__main_p,"");
          this.__main_txttophone.Text = var__main_p;
        }
        return "";
      }
      catch (System.Exception err) {
        this.ShowError(err,"__main_btncontact_click");
        return "";
      }
    }
    /// <summary>
    /// Looks up a status code in codes.txt in the program folder, read as UTF-8 one line at a time,
    /// where lines have the form code:description. The first line whose text before its first colon
    /// equals var_status wins, and the part after that colon is returned. Reaching end of file
    /// returns an unknown-code message with the code appended. The reader lives in htStreams under
    /// _main_c and is closed and removed on both exits.
    /// </summary>
    private string __main_getdescbycode(string var_status) {
      string var__main_result = "";
      string var__main_line = "";
      try {
        htStreams.Add("_main_c",new CStreamReader(System.IO.Path.Combine(this.b4pdir,"codes.txt"),System.Text.Encoding.UTF8));
        var__main_result = ((System.IO.StreamReader)htStreams["_main_c"]).ReadLine();
        // A null from ReadLine becomes the marker @eof@. With an empty file, the first entry is
        // that marker and the loop ends at its next read.
        var__main_line = ((var__main_result == null) ? "@eof@" : var__main_result);
        // Split cuts at every colon, so for the line E1:Bad: retry only Bad is returned.
        this.var__main_mess = var__main_line.Split(":".ToCharArray());
        while (!CompareEqual((((string[])this.var__main_mess)[0]==null?"":((string[])this.var__main_mess)[0]),var_status)) {
          var__main_result = ((System.IO.StreamReader)htStreams["_main_c"]).ReadLine();
          var__main_line = ((var__main_result == null) ? "@eof@" : var__main_result);
          if (LCompareEqual(var__main_line,"@eof@")) {
            // Removing the entry matters because the next lookup adds the same _main_c key to
            // htStreams again.
            if (htStreams.Contains("_main_c")) {
              ((IStream)htStreams["_main_c"]).Close();
              htStreams.Remove("_main_c");
              GC.Collect();
            }
            return "Неизвестный код ответа:"+var_status;
          }
          this.var__main_mess = var__main_line.Split(":".ToCharArray());
        }
        if (htStreams.Contains("_main_c")) {
          ((IStream)htStreams["_main_c"]).Close();
          htStreams.Remove("_main_c");
          GC.Collect();
        }
        return ((((string[])this.var__main_mess)[1]==null?"":((string[])this.var__main_mess)[1]));
      }
      catch (System.Exception err) {
        this.ShowError(err,"__main_getdescbycode");
        return "";
      }
    }
    /// <summary>
    /// Shows the settings form and builds a tab control as wide as the screen and as tall as the
    /// screen height minus 52 pixels, the same margin __main_app_start uses. With var__main_vga
    /// equal to 1 the tabs start at the top edge; with any other value they start 50 pixels above
    /// it.
    /// </summary>
    private string __settings_show() {
      try {
        this.__settings_formsettings.show();
        if (LCompareEqual(this.var__main_vga,"1")) {
          htControls.Remove("__settings_tbc") ;
          this.__settings_tbc = new TabControl.TabControl(CEnhancedObject.GetControlStringOrRef("settings","FormSettings"),0,0,System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width,System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height-52) ; htControls.Add("__settings_tbc",this.__settings_tbc) ; if (!CEnhancedObject.htObjectNames.Contains(this.__settings_tbc)) CEnhancedObject.htObjectNames.Add(this.__settings_tbc,"__settings_tbc") ; 
        }
        else {
          htControls.Remove("__settings_tbc") ;
          this.__settings_tbc = new TabControl.TabControl(CEnhancedObject.GetControlStringOrRef("settings","FormSettings"),0,-50,System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width,System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height-52) ; htControls.Add("__settings_tbc",this.__settings_tbc) ; if (!CEnhancedObject.htObjectNames.Contains(this.__settings_tbc)) CEnhancedObject.htObjectNames.Add(this.__settings_tbc,"__settings_tbc") ; 
        }
        this.__settings_tbc.BringToFront();
        // Tab pages and panels are paired by index: authorization 0, connection 1 and about 2.
        // Inserting a tab in the middle shifts every later AddControl index.
        this.__settings_tbc.AddTabPage("Авторизация");
        this.__settings_tbc.AddTabPage("Соединение");
        this.__settings_tbc.AddTabPage("О программе");
        this.__settings_tbc.AddControl(CEnhancedObject.GetControlStringOrRef("settings","PanelAuthorization"),0,0,0);
        this.__settings_tbc.AddControl(CEnhancedObject.GetControlStringOrRef("settings","PanelConnection"),1,0,0);
        this.__settings_tbc.AddControl(CEnhancedObject.GetControlStringOrRef("settings","PanelAbout"),2,0,0);
        // This retargets the shared __main_obj from the message box to the ID and password boxes,
        // limiting them to 8 and 20 characters. Later SetProperty calls on __main_obj act on
        // txtPass until something retargets it.
        this.__main_obj.FromControl((Control)CEnhancedObject.GetControlStringOrRef("settings","txtID"));
        this.__main_obj.SetProperty("MaxLength","8");
        this.__main_obj.FromControl((Control)CEnhancedObject.GetControlStringOrRef("settings","txtPass"));
        this.__main_obj.SetProperty("MaxLength","20");
        this.__main_flb.SetPasswordTextBox((System.Windows.Forms.TextBox)CEnhancedObject.GetControlStringOrRef("settings","txtPass"));
        // Settings load with the argument true, whereas __settings_defaultsettings passes false.
        // __screen_resize then re-lays the screen with the tab control in place.
        this.__settings_loadsettings("true");
        this.__screen_resize();
        return "";
      }
      catch (System.Exception err) {
        this.ShowError(err,"__settings_show");
        return "";
      }
    }
    /// <summary>
    /// Writes settings.xml in the program folder as a blank profile: empty ID and password, zero
    /// credits, and proxy use set to false with empty host, port and credentials. The current
    /// version number is an attribute of the settings root. The method then calls
    /// __settings_loadsettings with false.
    /// </summary>
    private string __settings_defaultsettings() {
      try {
        // The wait cursor spans both the file write and the reload.
        Cursor.Current = Cursors.WaitCursor;
        htControls.Remove("__xml_wtr") ;
        this.__xml_wtr = new XML.XMLWriter() ; htControls.Add("__xml_wtr",this.__xml_wtr) ; if (!CEnhancedObject.htObjectNames.Contains(this.__xml_wtr)) CEnhancedObject.htObjectNames.Add(this.__xml_wtr,"__xml_wtr") ; 
        this.__xml_wtr.Open(this.b4pdir+"\\settings.xml");
        this.__xml_wtr.WriteStartElement("settings");
        this.__xml_wtr.WriteAttributeString("version",this.var__main_versionnum);
        this.__xml_wtr.WriteElementString("id","");
        this.__xml_wtr.WriteElementString("password","");
        this.__xml_wtr.WriteElementString("credits","0");
        this.__xml_wtr.WriteElementString("use_proxy","false");
        this.__xml_wtr.WriteElementString("proxy_host","");
        this.__xml_wtr.WriteElementString("proxy_port","");
        this.__xml_wtr.WriteElementString("proxy_login","");
        this.__xml_wtr.WriteElementString("proxy_password","");
        this.__xml_wtr.WriteEndElement();
        this.__xml_wtr.Close();
        this.__settings_loadsettings("false");
        Cursor.Current = Cursors.Default;
        return "";
      }
      catch (System.Exception err) {
        this.ShowError(err,"__settings_defaultsettings");
        return "";
      }
    }
    private string __main_mnsettings_click() {
      try {
        this.__settings_show();
        return "";
      }
      catch (System.Exception err) {
        this.ShowError(err,"__main_mnsettings_click");
        return "";
      }
    }
    /// <summary>
    /// var__core_result must be set before __main_serverresponse runs, since __main_sendtree,
    /// __main_getstatustree and __main_getupdatetree all read their fields from it. The response is
    /// closed only after that handling returns.
    /// </summary>
    private string __core_response_stream() {
      try {
        this.var__core_result = this.__core_response.AsyncString;
        this.__main_serverresponse();
        this.__core_response.Close();
        return "";
      }
      catch (System.Exception err) {
        this.ShowError(err,"__core_response_stream");
        return "";
      }
    }
    /// <summary>
    /// Each call recomputes the layout through __screen_resize.
    /// </summary>
    private string __main_flb_resize() {
      try {
        this.__screen_resize();
        return "";
      }
      catch (System.Exception err) {
        this.ShowError(err,"__main_flb_resize");
        return "";
      }
    }
    /// <summary>
    /// Requests the account's credit balance. Both ID and password must be non-empty; otherwise the
    /// user is told to set them in settings and nothing is sent. The body wraps ID and Password
    /// elements in a GetCredits document. Both var__core_posturl and var__core_postdata must be set
    /// before __core_post.
    /// </summary>
    private string __main_btngetcredits_click() {
      string var__core_string = "";
      try {
        if (LCompareEqual(this.var__core_id,"")||LCompareEqual(this.var__core_password,"")) {
          System.Windows.Forms.MessageBox.Show("Укажите в настройках ваш ID и пароль.","",System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Question,System.Windows.Forms.MessageBoxDefaultButton.Button1);
          return "";
        }
        this.var__core_posturl = this.var__main_server_info;
        this.__status_show("Main.FormSend"," Обновление");
        var__core_string = this.__xml_newxml();
        var__core_string = this.__xml_addelement(var__core_string,"ID",this.var__core_id);
        var__core_string = this.__xml_addelement(var__core_string,"Password",this.var__core_password);
        this.var__core_postdata = this.__xml_createxml(var__core_string,"GetCredits");
        this.__core_post();
        return "";
      }
      catch (System.Exception err) {
        this.ShowError(err,"__main_btngetcredits_click");
        return "";
      }
    }
    /// <summary>
    /// Sends a status query for one journal entry at a time. It starts at index var__journal_from
    /// and resets that field to 0, so a fresh refresh starts from the beginning. It finds the first
    /// entry whose status tag is 403, posts GetStatus for its smsid, and returns with
    /// var__journal_next set to the following index. __main_getstatustree copies var__journal_next
    /// into var__journal_from and calls this method again.
    /// </summary>
    private string __journal_mnrefresh_click() {
      string var__core_string = "";
      string var__journal_i = "";
      string var__journal_smsid = "";
      try {
        var__journal_i = this.var__journal_from;
        this.var__journal_from = "0";
        // Example with three entries where 0 and 2 have status 403. The first call asks about
        // entry 0 and sets next to 1. The second starts at 1, skips it, asks about entry 2 and
        // sets next to 3. The third starts past the last index, so the loop does not run and the
        // chain stops.
        for (double endj = this.__journal_xmllist.Count-1, i = Double.Parse(var__journal_i, cul); i <= endj; i = i+1) {
          // The entry is indexed through var__journal_i, which the end of each pass keeps equal to
          // i.
          if (this.__xml_getxmltag(this.__journal_xmllist[(int)(Double.Parse(var__journal_i, cul))].ToString(),"status")=="403") {
            var__journal_smsid = this.__xml_getxmltag(this.__journal_xmllist[(int)(Double.Parse(var__journal_i, cul))].ToString(),"smsid");
            this.var__core_posturl = this.var__main_server_info;
            this.__status_show("Journal.FormJournal"," Обновление");
            var__core_string = this.__xml_newxml();
            var__core_string = this.__xml_addelement(var__core_string,"ID",this.var__core_id);
            var__core_string = this.__xml_addelement(var__core_string,"Password",this.var__core_password);
            var__core_string = this.__xml_addelement(var__core_string,"SmsID",var__journal_smsid);
            this.var__core_postdata = this.__xml_createxml(var__core_string,"GetStatus");
            this.var__journal_next = (i+1).ToString(cul);
            this.__core_post();
            // Returning here keeps a single request in flight; the reply, not this loop, continues
            // the walk.
            return "";
          }
          var__journal_i = (i+1).ToString(cul);
        }
        return "";
      }
      catch (System.Exception err) {
        this.ShowError(err,"__journal_mnrefresh_click");
        return "";
      }
    }
    /// <summary>
    /// Handles a status reply. The returned credit count updates the label, var__core_credits and
    /// saved settings, and the SMS's journal record gets the new status. The journal is then
    /// reparsed and redrawn before the walk continues.
    /// </summary>
    private string __main_getstatustree() {
      string var__main_creditstemp = "";
      string var__main_smsid = "";
      string var__main_status = "";
      try {
        var__main_smsid = this.__xml_getxmltag(this.var__core_result,"SmsID");
        var__main_status = this.__xml_getxmltag(this.var__core_result,"Status");
        var__main_creditstemp = this.__xml_getxmltag(this.var__core_result,"Credits");
        this.__main_lblcreditscounter.Text = var__main_creditstemp;
        this.var__core_credits = var__main_creditstemp;
        this.__settings_savesettings();
        this.__xml_setxmlstatus(var__main_smsid,var__main_status);
        this.__journal_xmlparse();
        this.__journal_createscreen();
        this.__journal_formjournal.Refresh();
        // Goes on after the SMS just asked for, so one that is still pending is not asked again.
        this.var__journal_from = this.var__journal_next;
        this.__journal_mnrefresh_click();
        return "";
      }
      catch (System.Exception err) {
        this.ShowError(err,"__main_getstatustree");
        return "";
      }
    }
    /// <summary>
    /// Shows a busy panel holding a text label, centred on the named form, and creates a 500 ms
    /// timer. Sizes scale by var__main_vga read as a number. At 1 the panel is 120 by 50 with its
    /// left edge at half the form width minus 60; at 2 it is 240 by 100 with an offset of 120. An
    /// empty value gives zero size. If building throws, the catch sets err__status_show to 1 and
    /// calls this method again. That retry only re-enables the existing timer and shows the
    /// existing panel.
    /// </summary>
    private string __status_show(string var__status_form,string var__status_text) {
      int repeat = 0;
      string var__status_name = "";
      Dbasic.EnhancedControls.CEnhancedPanel __status_panel = null;
      string var__status_panelname = "";
      Dbasic.EnhancedControls.CEnhancedLabel __status_text = null;
      Dbasic.EnhancedControls.CEnhancedTimer __status_timer = null;
      try {
        // err__status_show is 1 only during that retry call, and it is cleared at once so the next
        // ordinary call builds the controls again.
        if (this.err__status_show==1) {
          this.err__status_show = 0;
        }
        else 
        {
          repeat = 1;
          // The form is found in htControls under an underscore plus its fixed, lowercased name.
          // The panel, label and timer below are registered under the same key scheme.
          var__status_name = Dbasic.Other.FixRuntimeControlName(var__status_form,"status").ToLower(cul);
          __status_panel = new Dbasic.EnhancedControls.CEnhancedPanel(this);
          __status_panel.name = "_"+Dbasic.Other.FixRuntimeControlName("StatusPanel","status").ToLower(cul);
          __status_panel.Left = (int)(((Control)this.htControls["_"+Dbasic.Other.FixRuntimeControlName(var__status_form,"status").ToLower(cul)]).Width/2.0-60*(var__main_vga==""?0:Double.Parse(var__main_vga, cul)));
          __status_panel.Top = (int)(((Control)this.htControls["_"+Dbasic.Other.FixRuntimeControlName(var__status_form,"status").ToLower(cul)]).Height/2.0-25*(var__main_vga==""?0:Double.Parse(var__main_vga, cul)));
          __status_panel.Width = (int)(120*(var__main_vga==""?0:Double.Parse(var__main_vga, cul)));
          __status_panel.Height = (int)(50*(var__main_vga==""?0:Double.Parse(var__main_vga, cul)));
          __status_panel.BackColor = System.Drawing.Color.White;
          ((Control)this.htControls["_"+var__status_name]).Controls.Add(__status_panel);
          // Removing before adding replaces any panel left under this name by an earlier call.
          htControls.Remove(__status_panel.name) ;htControls.Add(__status_panel.name, __status_panel) ;
          __status_panel.AddEvents();
          var__status_panelname = Dbasic.Other.FixRuntimeControlName("StatusPanel","status").ToLower(cul);
          __status_text = new Dbasic.EnhancedControls.CEnhancedLabel(this);
          __status_text.name = "_"+Dbasic.Other.FixRuntimeControlName("StatusText","status").ToLower(cul);
          __status_text.Left = (int)(15*(var__main_vga==""?0:Double.Parse(var__main_vga, cul)));
          __status_text.Top = (int)(15*(var__main_vga==""?0:Double.Parse(var__main_vga, cul)));
          __status_text.Width = (int)(90*(var__main_vga==""?0:Double.Parse(var__main_vga, cul)));
          __status_text.Height = (int)(20*(var__main_vga==""?0:Double.Parse(var__main_vga, cul)));
          __status_text.Text = var__status_text;
          // The label's colour is copied onto the panel further down, so both show the same
          // background.
          __status_text.BackColor = System.Drawing.Color.FromArgb(-2830136);
          __status_text.ForeColor = System.Drawing.Color.Black;
          ((Control)this.htControls["_"+var__status_panelname]).Controls.Add(__status_text);
          htControls.Remove(__status_text.name) ;htControls.Add(__status_text.name, __status_text) ;
          __status_timer = new Dbasic.EnhancedControls.CEnhancedTimer(this);
          __status_timer.name = "_"+Dbasic.Other.FixRuntimeControlName("StatusTimer","status").ToLower(cul);
          __status_timer.Enabled = false;
          htControls.Remove(__status_timer.name) ;htControls.Add(__status_timer.name, __status_timer) ;
          __status_timer.AddEvents();
          ((Dbasic.EnhancedControls.CEnhancedTimer)this.htControls["_"+Dbasic.Other.FixRuntimeControlName("StatusTimer","status").ToLower(cul)]).Interval = 500;
          ((Dbasic.EnhancedControls.CEnhancedTimer)this.htControls["_"+Dbasic.Other.FixRuntimeControlName("StatusTimer","status").ToLower(cul)]).Enabled = true;
          ((Dbasic.EnhancedControls.CEnhancedPanel)this.htControls["_"+Dbasic.Other.FixRuntimeControlName("StatusPanel","status").ToLower(cul)]).BackColor = System.Drawing.Color.FromArgb(((Dbasic.EnhancedControls.CEnhancedLabel)this.htControls["_"+Dbasic.Other.FixRuntimeControlName("StatusText","status").ToLower(cul)]).BackColor.ToArgb());
          ((Dbasic.EnhancedControls.CEnhancedPanel)this.htControls["_"+Dbasic.Other.FixRuntimeControlName("StatusPanel","status").ToLower(cul)]).BringToFront();
          ((Dbasic.EnhancedControls.CEnhancedLabel)this.htControls["_"+Dbasic.Other.FixRuntimeControlName("StatusText","status").ToLower(cul)]).Font = new System.Drawing.Font(((Dbasic.EnhancedControls.CEnhancedLabel)this.htControls["_"+Dbasic.Other.FixRuntimeControlName("StatusText","status").ToLower(cul)]).Font.Name,9F,((Dbasic.EnhancedControls.CEnhancedLabel)this.htControls["_"+Dbasic.Other.FixRuntimeControlName("StatusText","status").ToLower(cul)]).Font.Style);
          // The build path ends here; the two lines below run only on the retry path.
          return "";
        }
        ((Dbasic.EnhancedControls.CEnhancedTimer)this.htControls["_"+Dbasic.Other.FixRuntimeControlName("StatusTimer","status").ToLower(cul)]).Enabled = true;
        ((Dbasic.EnhancedControls.CEnhancedPanel)this.htControls["_"+Dbasic.Other.FixRuntimeControlName("StatusPanel","status").ToLower(cul)]).Visible = true;
        return "";
      }
      catch (System.Exception err) {
        // On the retry call repeat stays 0, so a second failure goes to ShowError and the
        // recursion stops after one retry.
        if (repeat>0) {
          this.lastError = err;this.err__status_show = repeat; this.localVars = new string[0];
          return this.__status_show(var__status_form,var__status_text);
        }
        this.ShowError(err,"__status_show");
        return "";
      }
    }
    /// <summary>
    /// Builds a fresh WebResponse for the finished request. A 200 code hands it the request's async
    /// response and starts reading the body as a string, and its Stream event goes through
    /// HandleLibraryEvent. Any other code closes the busy panel and the response and shows the
    /// request's error message.
    /// </summary>
    private string __core_request_response() {
      try {
        htControls.Remove("__core_response") ;
        this.__core_response = new HTTP.WebResponse() ; htControls.Add("__core_response",this.__core_response) ; if (!CEnhancedObject.htObjectNames.Contains(this.__core_response)) CEnhancedObject.htObjectNames.Add(this.__core_response,"__core_response") ; 
        this.__core_response.Stream += new EventHandler(CEnhancedObject.HandleLibraryEvent) ;
        if (this.__core_request.ResponseCode==200) {
          this.__core_response.Value = this.__core_request.AsyncResponse;
          this.__core_response.GetAsyncString();
        }
        else {
          this.__status_close();
          this.__core_response.Close();
          System.Windows.Forms.MessageBox.Show("Произошла ошибка:\r\n"+this.__core_request.ErrorMessage,"",System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Question,System.Windows.Forms.MessageBoxDefaultButton.Button1);
        }
        return "";
      }
      catch (System.Exception err) {
        this.ShowError(err,"__core_request_response");
        return "";
      }
    }
    /// <summary>
    /// Returns the name of the root element that follows the XML declaration. The pattern needs
    /// exactly one whitespace character between ?&gt; and the root tag, so a single newline matches
    /// but CRLF does not. The lazy group stops at the first &gt;, so a root with attributes yields
    /// its whole tag text, such as settings version="1".
    /// </summary>
    private string __xml_getxmlname(string var__xml_strxml) {
      try {
        htControls.Remove("__xml_xmlmatch") ;
        this.__xml_xmlmatch = new Regex.Match() ; htControls.Add("__xml_xmlmatch",this.__xml_xmlmatch) ; if (!CEnhancedObject.htObjectNames.Contains(this.__xml_xmlmatch)) CEnhancedObject.htObjectNames.Add(this.__xml_xmlmatch,"__xml_xmlmatch") ; 
        htControls.Remove("__xml_xmlregex") ;
        this.__xml_xmlregex = new Regex.Regex("\\?>\\s<(.*?)>",true,false) ; htControls.Add("__xml_xmlregex",this.__xml_xmlregex) ; if (!CEnhancedObject.htObjectNames.Contains(this.__xml_xmlregex)) CEnhancedObject.htObjectNames.Add(this.__xml_xmlregex,"__xml_xmlregex") ; 
        this.__xml_xmlmatch.Value = this.__xml_xmlregex.Match(var__xml_strxml);
        return this.__xml_xmlmatch.GetGroup(1);
      }
      catch (System.Exception err) {
        this.ShowError(err,"__xml_getxmlname");
        return "";
      }
    }
    /// <summary>
    /// Handles a send reply. The remaining credits go to the label, var__core_credits and saved
    /// settings. The message is journalled with the recipient, sender and text as the form fields
    /// hold them when the reply arrives, plus the server's SmsID and status 403, the value
    /// __journal_mnrefresh_click searches for.
    /// </summary>
    private string __main_sendtree() {
      string var__main_credits = "";
      string var__main_alert = "";
      string var__main_smsid = "";
      try {
        var__main_credits = this.__xml_getxmltag(this.var__core_result,"Credits");
        var__main_smsid = this.__xml_getxmltag(this.var__core_result,"SmsID");
        this.__main_lblcreditscounter.Text = var__main_credits;
        this.var__core_credits = var__main_credits;
        this.__settings_savesettings();
        this.__xml_addxmlrecord(this.__main_txttophone.Text,this.__main_txtfromphone.Text,this.__main_txtmessage.Text,var__main_smsid,"403");
        var__main_alert = "Сообщение отправлено.\r\nНа вашем счете осталось "+var__main_credits+" кредита(ов)";
        System.Windows.Forms.MessageBox.Show(var__main_alert,"Успешная отправка",System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Information,System.Windows.Forms.MessageBoxDefaultButton.Button1);
        return "";
      }
      catch (System.Exception err) {
        this.ShowError(err,"__main_sendtree");
        return "";
      }
    }
    /// <summary>
    /// Starts the package download once the update request finishes. With code 200, the body
    /// streams to SMSPuller.cab in the program folder, and var__update_total becomes the length in
    /// kilobytes rounded to a whole number, so 153600 bytes gives 150. The progress timer then
    /// starts and var__update_cancel becomes true. Any other code shows the error text and code
    /// instead.
    /// </summary>
    private string __update_updaterequest_response() {
      try {
        if (this.__update_updaterequest.ResponseCode==200) {
          this.__update_updateresponse.Value = this.__update_updaterequest.AsyncResponse;
          this.var__update_total = Math.Round(this.__update_updateresponse.ContentLength/1024.0,0).ToString(cul);
          this.__update_updateresponse.GetAsyncStream(this.b4pdir+"\\SMSPuller.cab");
          this.__update_timer1.Enabled = true;
          this.var__update_cancel = "true";
        }
        else {
          System.Windows.Forms.MessageBox.Show("Произошла ошибка: "+this.__update_updaterequest.ErrorMessage+"\r\nКод ошибки: "+this.__update_updaterequest.ResponseCode.ToString(cul),"",System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Question,System.Windows.Forms.MessageBoxDefaultButton.Button1);
        }
        // The bar maximum is set on both paths. After a failed request, var__update_total keeps
        // its earlier value, and an empty value gives 0.
        this.__update_bar.Maximum = (int)(this.var__update_total==""?0:Double.Parse(this.var__update_total, cul));
        Cursor.Current = Cursors.Default;
        return "";
      }
      catch (System.Exception err) {
        this.ShowError(err,"__update_updaterequest_response");
        return "";
      }
    }
    /// <summary>
    /// Exits the program, asking first when the message box holds text, which the dialog warns is
    /// not kept. Answering No returns without closing. Closing goes through mainForm when it exists
    /// and through CloseProgram otherwise.
    /// </summary>
    private string __main_mnexit_click() {
      try {
        if (this.__main_txtmessage.Text.Length!=0) {
          if (System.Windows.Forms.MessageBox.Show("При выходе из программы сообщение не будет сохранено!\r\nДействительно выйти?","Подтверждение",System.Windows.Forms.MessageBoxButtons.YesNo,System.Windows.Forms.MessageBoxIcon.Question,System.Windows.Forms.MessageBoxDefaultButton.Button1)==System.Windows.Forms.DialogResult.Yes) {
            if (this.mainForm!=null) this.mainForm.Close();
            else this.CloseProgram();
            return "";
          }
          else {
            return "";
          }
        }
        if (this.mainForm!=null) this.mainForm.Close();
        else this.CloseProgram();
        return "";
      }
      catch (System.Exception err) {
        this.ShowError(err,"__main_mnexit_click");
        return "";
      }
    }
  }
}
