/*
 * Hosts a Windows Forms program that sends text messages. The constructor first resolves the
 * program directory, then runs initialize, _globals and the start sub in that order, and finally
 * runs the message loop on whichever form the start sub stored in shownForm. Program state lives
 * in string fields, which are compared with the ""/"0" helpers and parsed with the invariant
 * culture. Controls and open streams are tracked in hashtables that CloseProgram empties. Each sub
 * catches its own exceptions and reports them through ShowError, except the resize sub, which
 * first retries itself from a recorded resume point.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;
using System.Net;
using Dbasic.EnhancedControls;

namespace Dbasic
{
public partial class b4p
{
    public System.Drawing.Color transColor = Color.Violet;
    public System.Drawing.SolidBrush foreBrush = new SolidBrush(Color.Violet);
    public System.Collections.Hashtable htSubs = new System.Collections.Hashtable();
    public Dbasic.EnhancedControls.CEnhancedForm mainForm;
    public Dbasic.EnhancedControls.CEnhancedForm shownForm;
    public Dbasic.EnhancedControls.CEnhancedObject CEnhancedObject;
    /// <summary>
    /// Controls and other runtime objects keyed by name; AddRuntimeEvent looks names up here, and
    /// ShowError and CloseProgram walk every entry to pause timers or dispose objects.
    /// </summary>
    public System.Collections.Hashtable htControls = new System.Collections.Hashtable();
    public System.Collections.CaseInsensitiveComparer caseNotCompare;
    public System.Collections.Comparer caseCompare;
    public CCompareNumbers numbersCompare;
    public System.Text.ASCIIEncoding ae = new System.Text.ASCIIEncoding();
    public bool quitFlag;
    public string sender = "";
    /// <summary>
    /// Open streams keyed by a per-sub name such as "_journal_c"; a sub removes its entry after
    /// closing it, and CloseProgram closes whatever is left.
    /// </summary>
    public System.Collections.Hashtable htStreams = new Hashtable();
    private Other Other;
    /// <summary>
    /// Reset to an empty array when __screen_resize retries itself after a failure.
    /// </summary>
    private string[] localVars;
    public string dateFormat;
    public string timeFormat;
    public string b4pdir;
    /// <summary>
    /// Holds "true" or "false" as text, set in the constructor from the form of the assembly path
    /// and checked by __choosecontact_show.
    /// </summary>
    private string cPPC;

    /// <summary>
    /// All work happens inside the constructor, so Main returns only after the message loop ends or
    /// loading fails.
    /// </summary>
    private static void Main( string[] args )
    {
        new b4p( args );
    }
    /// <summary>
    /// A control that implements IEnhancedControl registers the handler itself; anything else,
    /// including a missing name (which yields null), is handed to CEnhancedObject together with its
    /// name.
    /// </summary>
    private void AddRuntimeEvent( string name, string eventName, string subName )
    {
        if ( htControls[name] is IEnhancedControl )
        {
            ((IEnhancedControl)htControls[name]).AddRunTimeEvent( eventName, subName );
        }
        else
            CEnhancedObject.AddRunTimeEvent( htControls[name], name, eventName, subName );
    }

    /// <summary>
    /// Treats an empty string and "0" as equal in either order, so CompareEqual("", "0") and
    /// CompareEqual("0", "") are both true; all other pairs need exact, case-sensitive equality.
    /// </summary>
    public bool CompareEqual(string lSide, string rSide)
    {
        if ((lSide == "" && rSide == "0") || (lSide == "0" && rSide == ""))
            return true;
        return lSide == rSide;
    }

    /// <summary>
    /// One-sided form: only an empty left side matches a right side of "0", so LCompareEqual("",
    /// "0") is true but LCompareEqual("0", "") is false.
    /// </summary>
    public bool LCompareEqual(string lSide, string rSide)
    {
        if ( lSide == "" && rSide == "0" )
            return true;
        return lSide == rSide;
    }

    /// <summary>
    /// Mirror of LCompareEqual: only a left side of "0" matches an empty right side.
    /// </summary>
    public bool RCompareEqual(string lSide, string rSide)
    {
        if (lSide == "0" && rSide == "")
            return true;
        return lSide == rSide;
    }

    private Random rnd = new Random();


    public System.Threading.Thread tdRunning ;
    /// <summary>
    /// Set by __screen_resize when it recovers from an exception instead of showing it.
    /// </summary>
    public Exception lastError;

    /// <summary>
    /// Returns true when the program is stopping, either because quitFlag was already set (no
    /// dialog is shown) or because the user answered No; returns false when the user chose to
    /// continue.
    /// </summary>
    public bool ShowError( Exception ex, string subName ) 
    {
        System.Windows.Forms.Cursor.Current = Cursors.Default;
        if ( quitFlag )
            return true;
        // Enabled timers are switched off while the dialog is open so their ticks cannot run more
        // code or stack up further error dialogs, and are remembered here so that only these are
        // switched back on.
        ArrayList lstEnableOnClose = new ArrayList() ;
        foreach ( DictionaryEntry de in htControls )
        {
            object obj = de.Value;
            if ( obj is Timer && ((Timer)obj).Enabled )
            {
                ((Timer)obj).Enabled = false;
                lstEnableOnClose.Add( obj );
            }
        }
        if ( MessageBox.Show( "An error occurred on sub " + subName + ".\r\n\r\n" + ex.Message + "\r\nContinue?", "Basic4ppc", 
                    MessageBoxButtons.YesNo, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1 ) == DialogResult.No )
        {
            // Set before closing the main form so that any later ShowError call returns at once
            // instead of asking again.
            quitFlag = true;
            if ( mainForm != null )
                mainForm.Close();
            return true;
        }
        // Reached only on Yes; timers that were already disabled before the error stay disabled.
        foreach ( Timer tmr in lstEnableOnClose )
            tmr.Enabled = true;
        return false;
    }

    /// <summary>
    /// Sets quitFlag first so error reporting stops showing dialogs during teardown, then closes
    /// every stream, closes secondary forms, stops timers and disposes the tracked objects before
    /// clearing both tables.
    /// </summary>
    public void CloseProgram()
    {
        quitFlag = true;
        shownForm = null;
        if ( CEnhancedObject.htObjectNames != null )
            CEnhancedObject.htObjectNames.Clear();
        foreach ( DictionaryEntry de in htStreams )
            ((IStream)de.Value).Close();
        htStreams.Clear();
        foreach ( DictionaryEntry de in htControls )
        {
            object obj = de.Value;
            // The main form is not closed here because closing it ends the message loop started in
            // the constructor.
            if ( obj is CEnhancedForm && obj != (object)mainForm )
                ((CEnhancedForm)obj).Close();
            else if ( obj is Timer )
                ((Timer)obj).Enabled = false;
            // Every IDisposable entry is disposed, including forms closed just above; exceptions
            // from Dispose are discarded so one failing object does not stop the rest from being
            // released.
            try
            {
                if ( obj != null && obj is IDisposable )
                    ((IDisposable)obj).Dispose();
            }
            catch
            {
            }
        }
        htControls.Clear();
        GC.Collect();
        System.Windows.Forms.Cursor.Current = Cursors.Default;
    }

    /// <summary>
    /// Fields named var__&lt;module&gt;_&lt;name&gt; hold the program's global variables; numbers
    /// are stored as text and parsed with cul when needed, and _globals assigns their starting
    /// values.
    /// </summary>
    private string[] var__main_args;
    private string var__main_vga = "";
    private string var__main_server_send = "";
    private string var__main_server_info = "";
    private string var__main_versionnum = "";
    private string var__main_server_register = "";
    private object var__main_mess;

    private object var__main_code;

    private object var__screen_controls;

    private string var__core_useproxy = "";
    private string var__core_postdata = "";
    private string var__core_id = "";
    private string var__core_proxyport = "";
    private string var__core_proxypassword = "";
    private string var__core_proxylogin = "";
    private string var__core_password = "";
    private string var__core_result = "";
    private string var__core_posturl = "";
    private string var__core_proxyhost = "";
    private string var__core_credits = "";

    private object var__journal_cells;
    /// <summary>
    /// Kept as text like the other globals; "0" is the starting value.
    /// </summary>
    private string var__journal_from = "0";
    private string var__journal_next = "0";

    private object var__core_buffer;

    private string var__update_downloadurl = "";
    private string var__update_total = "";
    private string var__update_cancel = "";

    private object var__xml_xmlnames;

    /// <summary>
    /// Any exception thrown while loading, including one raised by initialize, _globals or the
    /// start sub, ends in a single error box, and Application.Run is then never reached.
    /// </summary>
    public b4p( string[] args )
    {
        try
        {
            CEnhancedObject = new Dbasic.EnhancedControls.CEnhancedObject( this );
            Other = new Dbasic.Other( this );
            dateFormat = "MM/dd/yyyy";
            timeFormat = "HH:mm";
            // Records the thread that built the forms and later runs the message loop.
            tdRunning = System.Threading.Thread.CurrentThread;
            // CodeBase holds a path in file-URL form. When it starts with "file:\", those 6
            // characters are stripped to leave a directory path; the Unix form "file:/" loses 5.
            b4pdir = Path.GetDirectoryName( Assembly.GetExecutingAssembly().GetName().CodeBase );
            // Defaults to "true" and is changed to "false" only for a backslash-style file path on
            // a platform other than Windows CE; a "file:/" path keeps "true".
            cPPC = "true";
            if ( b4pdir.StartsWith( "file:\\" ) )
            {
                b4pdir = b4pdir.Remove( 0, 6 );
                if ( System.Environment.OSVersion.Platform != PlatformID.WinCE )
                    cPPC = "false";
            }
            else if ( b4pdir.StartsWith( "file:/" ) )
                b4pdir = b4pdir.Remove( 0, 5 );
            // Command-line arguments must be stored before initialize and the start sub run,
            // because those may read them.
            var__main_args = args;
            initialize();
            _globals();
            __main_app_start() ;
            // When the start sub leaves shownForm null, no message loop is started and the program
            // exits once the constructor returns.
            if ( shownForm != null )
                Application.Run( shownForm );
        }
        catch ( Exception e )
        {
            MessageBox.Show( "Error loading program.\n" + e.Message, "Basic4ppc", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1 );
        }
    }

    /// <summary>
    /// Assigns starting values for the globals, replacing the field initializers; numeric and
    /// boolean globals are stored as strings such as "1.0", "0" and "false".
    /// </summary>
    private string _globals() 
    {
        var__main_versionnum = "1.0";
        var__main_mess = new Array[ 0 ];
        var__main_code = new Array[ 0 ];
        var__main_server_send = "http://sms.smsgateway.example/send.php";
        var__main_server_register = "http://sms.smsgateway.example/register.php";
        var__main_server_info = "http://sms.smsgateway.example/info.php";
        var__main_vga = "1";
        var__screen_controls = new string[ 0 ];
        // Journal rows use four cells.
        var__journal_cells = new string[ 4 ];
        var__core_buffer = new System.Byte[ 0 ];
        var__update_downloadurl = "";
        var__update_total = "0";
        var__update_cancel = "false";
        var__xml_xmlnames = new Array[ 0 ];
        return "";
    }

    #region DBasic Subs
    /// <summary>
    /// Reads the Status tag from the last server reply in var__core_result; "105" shows a success
    /// message and closes the registration form, and any other code, empty included, shows the text
    /// from __main_getdescbycode as an error.
    /// </summary>
    private string __main_registrationtree()
    {
    string res = "";
    string s = "";
    try
    {
        s = __xml_getxmltag( var__core_result, "Status" );
        if ( LCompareEqual(s , "105" ) )
        {
            res = "Вы были успешно зарегистрированы.\r\nНа указанный Email было выслано письмо с вашим ID.";
            MessageBox.Show( res , "Успешная регистрация" , MessageBoxButtons.OK , MessageBoxIcon.Information , MessageBoxDefaultButton.Button1 );
            __registration_formregister.close( );
        }
        else
        {
            MessageBox.Show( __main_getdescbycode( s ) , "Ошибка" , MessageBoxButtons.OK , MessageBoxIcon.Error , MessageBoxDefaultButton.Button1 );
        }
        return "";
    }
    catch ( System.Exception e ) 
    {
        ShowError( e, "__main_registrationtree" );
        return "";
    }
    }

    /// <summary>
    /// Returns "" without opening the dialog when cPPC is "false"; otherwise returns the dialog
    /// result text, and only "OK" copies the chosen contact into __choosecontact_selectedcontact.
    /// </summary>
    private string __choosecontact_show()
    {
    string res = "";
    try
    {
        if ( cPPC == "false" )
        {
            return "";
        }
        res = Other.GetStringFromObject( __choosecontact_cont.RunMethod( "ShowDialog" ) );
        if ( LCompareEqual(res , "OK" ) )
        {
            __choosecontact_selectedcontact.Value = __choosecontact_cont.GetProperty( "SelectedContact" );
        }
        return res;
    }
    catch ( System.Exception e ) 
    {
        ShowError( e, "__choosecontact_show" );
        return "";
    }
    }

    private string __journal_mnclear_click()
    {
    try
    {
        // Opens journal.xml for overwrite (append is false) in UTF-8, so the file is truncated to
        // the header written next; Hashtable.Add throws if "_journal_c" is still registered, which
        // the close-and-remove below prevents on later calls.
        htStreams.Add( "_journal_c" , new CStreamWriter( System.IO.Path.Combine( b4pdir , b4pdir + "\\journal.xml" ) , false , System.Text.Encoding.UTF8 ) );
        ((CStreamWriter)htStreams[ "_journal_c" ]).WriteLine(__xml_addheader())  
        ;
        // Closing and removing the entry right away releases the file and frees the key for the
        // next use.
        if ( htStreams.Contains( "_journal_c" ) )
        {
            ((IStream)htStreams[ "_journal_c" ]).Close();
            htStreams.Remove( "_journal_c" );
            GC.Collect() ;
        }
        // Clears the on-screen rows to match the now header-only file.
        __journal_lv.RemoveAllRows( );
        __journal_formjournal.Refresh( )
        ;
        return "";
    }
    catch ( System.Exception e ) 
    {
        ShowError( e, "__journal_mnclear_click" );
        return "";
    }
    }

    private string __settings_mncancel_click()
    {
    try
    {
        // Returns to the send form without copying any edited settings back into the globals.
        __main_formsend.show( );
        __settings_formsettings.close( );
        return "";
    }
    catch ( System.Exception e ) 
    {
        ShowError( e, "__settings_mncancel_click" );
        return "";
    }
    }

    /// <summary>
    /// Segment size depends on the message text: when __main_regexmessage matches, 70 characters
    /// per segment and a MaxLength of 629; otherwise 160 and 1439. The counts are derived from the
    /// text length.
    /// </summary>
    private string __main_letterscounter_newevent()
    {
    string a = "";
    try
    {
        a = __main_txtmessage.Text.Length.ToString( cul );
        if ( __main_regexmessage.IsMatch( __main_txtmessage.Text ) )
        {
            // Dividing by 70.1 instead of 70 keeps exact multiples in the lower segment: 70
            // characters gives floor(0.998)+1 = 1, shown as "70/70" and "1/9", while 75 characters
            // gives floor(1.07)+1 = 2, shown as "75/140" and "2/9".
            __main_lblwordscounter.Text = a + "/" + ( 70d * ( System.Math.Floor( ( (a == "" ? 0d : double.Parse( a ,cul )) / 70.1d ) ) + 1d ) ).ToString( cul );
            __main_lblmessagescounter.Text = ( System.Math.Floor( ( (a == "" ? 0d : double.Parse( a ,cul )) / 70.1d ) ) + 1d ).ToString( cul ) + "/9";
            __main_obj.SetProperty( "MaxLength" , "629" );
        }
        else
        {
            // Same rule for 160-character segments: 160 characters gives floor(0.999)+1 = 1, so
            // "160/160"; 161 characters gives 2, so "161/320".
            __main_lblwordscounter.Text = a + "/" + ( 160d * ( System.Math.Floor( ( (a == "" ? 0d : double.Parse( a ,cul )) / 160.1d ) ) + 1d ) ).ToString( cul );
            __main_lblmessagescounter.Text = ( System.Math.Floor( ( (a == "" ? 0d : double.Parse( a ,cul )) / 160.1d ) ) + 1d ).ToString( cul ) + "/9";
            __main_obj.SetProperty( "MaxLength" , "1439" );
        }
        return "";
    }
    catch ( System.Exception e ) 
    {
        ShowError( e, "__main_letterscounter_newevent" );
        return "";
    }
    }

    /// <summary>
    /// Takes the Credits tag from the last server reply, shows it, keeps it in var__core_credits
    /// and persists it through __settings_savesettings, so the value must be assigned before that
    /// call.
    /// </summary>
    private string __main_getcreditstree()
    {
    string var__main_getcreditstree_credits = "";
    try
    {
        var__main_getcreditstree_credits = __xml_getxmltag( var__core_result, "Credits" );
        __main_lblcreditscounter.Text = var__main_getcreditstree_credits;
        var__core_credits = var__main_getcreditstree_credits;
        __settings_savesettings( );
        return "";
    }
    catch ( System.Exception e ) 
    {
        ShowError( e, "__main_getcreditstree" );
        return "";
    }
    }

    /// <summary>
    /// The argument picks the direction: "true" copies the globals into the settings controls,
    /// while any other value copies the controls back into the globals.
    /// </summary>
    private string __settings_loadsettings(string var__settings_tovars)
    {
    try
    {
        if ( LCompareEqual(var__settings_tovars , "true" ) )
        {
            __settings_txtid.Text = var__core_id;
            __settings_txtpass.Text = var__core_password;
            __settings_lblversioninfo.Text = "SMSPuller " + var__main_versionnum;
            // bool.Parse accepts only "true" or "false" (any case); an empty or other value throws
            // and is reported through ShowError, leaving the later controls unset.
            __settings_chkuseproxy.Checked = bool.Parse( var__core_useproxy .ToLower( cul ));
            __settings_txtproxyhost.Text = var__core_proxyhost;
            // An empty port string becomes 0; otherwise the text is parsed as a double with cul
            // and truncated to int.
            __settings_txtproxyport.Value = (int)( (var__core_proxyport == "" ? 0d : double.Parse( var__core_proxyport ,cul ))) ;
            __settings_txtproxylogin.Text = var__core_proxylogin;
            __settings_txtproxypassword.Text = var__core_proxypassword;
            // Runs the checkbox's click handler after all fields are filled, as if the user had
            // clicked it.
            __settings_chkuseproxy_click( ) ;
        }
        else
        {
            var__core_id = __settings_txtid.Text;
            var__core_password = __settings_txtpass.Text;
            // Stored in lowercase so the bool.Parse in the other branch reads it back unchanged.
            var__core_useproxy = __settings_chkuseproxy.Checked .ToString( cul ).ToLower( cul ) ;
            var__core_proxyhost = __settings_txtproxyhost.Text;
            var__core_proxyport = __settings_txtproxyport.Value.ToString( cul ) ;
            var__core_proxylogin = __settings_txtproxylogin.Text;
            var__core_proxypassword = __settings_txtproxypassword.Text;
        }
        return "";
    }
    catch ( System.Exception e ) 
    {
        ShowError( e, "__settings_loadsettings" );
        return "";
    }
    }

    /// <summary>
    /// Work is split into three steps whose progress is recorded; when an exception hits after step
    /// one has reached its marker, the step number is saved in err__screen_resize and the sub calls
    /// itself again, skipping every step up to and including the failed one.
    /// </summary>
    private string __screen_resize()
    {
    int progress = 0;
    int resumeAt = err__screen_resize;
    try
    {
        // A saved resume point of 1 to 3 is used once and then cleared, so the retry cannot loop;
        // any other saved value is ignored and all steps run.
        if ( resumeAt >= 1 && resumeAt <= 3 )
            err__screen_resize = 0;
        else
            resumeAt = 0;
      if ( resumeAt < 1 )
      {
      // With var__main_vga "1", offsets are fixed pixel counts below the screen height less 52;
      // for a 320-pixel-high screen the message box becomes 320-52-98 = 170 pixels tall. Even
      // image indices 0 to 8 are used.
      if ( LCompareEqual(var__main_vga , "1" ) )
      {
          __main_txtmessage.Height = (int)( System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height - 52 - 98d );
          __update_txtwhatsnew.Height = (int)( System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height - 52 - 93d );
          __update_lblsize.Top = (int)( System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height - 52 - 43d );
          __main_panelinfo.Top = (int)( System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height - 52 - 23d );
          __main_panelformat.Top = (int)( System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height - 52 - 43d );
          __main_imgmail.MyBitmap = Other.GetBitmapFromString( __main_imagelist[ 0 ]) ;
          __main_imgpencil.MyBitmap = Other.GetBitmapFromString( __main_imagelist[ 2 ]) ;
          __main_btngetcredits.MyBitmap = Other.GetBitmapFromString( __main_imagelist[ 4 ]) ;
          __main_btncontact.MyBitmap = Other.GetBitmapFromString( __main_imagelist[ 6 ]) ;
          __settings_imgicon.MyBitmap = Other.GetBitmapFromString( __main_imagelist[ 8 ]) ;
      }
      else
      {
          // For any other var__main_vga, offsets are scaled by its numeric value and 50 more
          // pixels are taken off; with "2" on a 640-pixel-high screen the message box is
          // 640-52-196-50 = 342 pixels tall. Odd image indices 1 to 9 are used and the settings
          // panels move to a top of 50.
          __main_txtmessage.Height = (int)( System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height - 52 - 98d * ((var__main_vga == "" ? 0d : double.Parse( var__main_vga ,cul )))- 50d );
          __update_txtwhatsnew.Height = (int)( System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height - 52 - 93d * ((var__main_vga == "" ? 0d : double.Parse( var__main_vga ,cul )))- 50d );
          __update_lblsize.Top = (int)( System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height - 52 - 43d * ((var__main_vga == "" ? 0d : double.Parse( var__main_vga ,cul )))- 50d );
          __main_panelinfo.Top = (int)( System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height - 52 - 23d * ((var__main_vga == "" ? 0d : double.Parse( var__main_vga ,cul )))- 50d );
          __main_panelformat.Top = (int)( System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height - 52 - 43d * ((var__main_vga == "" ? 0d : double.Parse( var__main_vga ,cul )))- 50d );
          __settings_panelauthorization.Top = 50;
          __settings_panelabout.Top = 50;
          __settings_panelconnection.Top = 50;
          __main_imgmail.MyBitmap = Other.GetBitmapFromString( __main_imagelist[ 1 ]) ;
          __main_imgpencil.MyBitmap = Other.GetBitmapFromString( __main_imagelist[ 3 ]) ;
          __main_btngetcredits.MyBitmap = Other.GetBitmapFromString( __main_imagelist[ 5 ]) ;
          __main_btncontact.MyBitmap = Other.GetBitmapFromString( __main_imagelist[ 7 ]) ;
          __settings_imgicon.MyBitmap = Other.GetBitmapFromString( __main_imagelist[ 9 ]) ;
      }
      // Widths shrink by a margin scaled by var__main_vga; with "2" on a 480-pixel-wide screen the
      // message box is 480-20 = 460 wide.
      __main_txtmessage.Width = (int)( System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width - 10d * ((var__main_vga == "" ? 0d : double.Parse( var__main_vga ,cul )))  );
      __update_txtwhatsnew.Width = (int)( System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width - 10d * ((var__main_vga == "" ? 0d : double.Parse( var__main_vga ,cul )))  );
      __main_txtfromphone.Width = (int)( System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width - 65d * ((var__main_vga == "" ? 0d : double.Parse( var__main_vga ,cul )))  );
      __main_txttophone.Width = (int)( System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width - 85d * ((var__main_vga == "" ? 0d : double.Parse( var__main_vga ,cul )))  );
      __main_btncontact.Left = (int)( System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width - 23d * ((var__main_vga == "" ? 0d : double.Parse( var__main_vga ,cul ))) );
      __main_panelcover1.Width = ( (System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width ));
      __main_panelcover1.Height = ( (System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height - 52 ));
      __settings_panelabout.Width = ( (System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width ));
      __settings_panelabout.Height = ( (System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height - 52 ));
      __settings_panelauthorization.Height = ( (System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height - 52 ));
      __settings_panelauthorization.Width = ( (System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width ));
      __settings_panelconnection.Height = ( (System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height - 52 ));
      __settings_panelconnection.Width = ( (System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width ));
      __registration_panelcover3.Width = ( (System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width ));
      __registration_panelcover3.Height = ( (System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height - 52 ));
      __update_panelcover4.Width = ( (System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width ));
      __update_panelcover4.Height = ( (System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height - 52 ));
      __update_panelcover4.Left = (int)( System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width - 5d * ((var__main_vga == "" ? 0d : double.Parse( var__main_vga ,cul ))) );
      // Failures before this point are shown as errors; from here on they resume with step two.
      progress = 1 ;
      __settings_tbc.Height = ( (System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height - 52 ));
      __settings_tbc.Width = ( (System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width ));
      }
      if ( resumeAt < 2 )
      {
      // Set at the step's start, so a failure anywhere in it resumes at step three.
      progress = 2 ;
      __journal_lv.Width = ( (System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width ));
      __journal_lv.Height = ( (System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height - 52 ));
      }
      if ( resumeAt < 3 )
      {
      progress = 3 ;
      __update_bar.Top = (int)( System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height - 52 - 23d * ((var__main_vga == "" ? 0d : double.Parse( var__main_vga ,cul ))) -50d);
      __update_bar.Width = (int)( System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width - 10d * ((var__main_vga == "" ? 0d : double.Parse( var__main_vga ,cul ))) );
      // Keeps the progress bar on top of the cover panel resized earlier.
      __update_bar.BringToFront();
      }
      return "";
    }
    catch ( System.Exception e ) 
    {
        // Progress 0 means step one failed before its marker, so the error is shown instead of
        // retried; otherwise the exception is kept in lastError and the remaining steps run.
        if ( progress >= 1 )
        {
            lastError = e;
            err__screen_resize = progress;
            localVars = new string[ 0 ];
            return __screen_resize( ) ;
        }
        ShowError( e, "__screen_resize" );
        return "";
    }
    }
    #endregion

#region DBasic Variables

    /// <summary>
    /// Fields named __&lt;module&gt;_&lt;name&gt; hold the program's controls and library objects;
    /// initialize assigns them before _globals and the start sub run.
    /// </summary>
    private CEnhancedForm __update_formupdate;
    private CEnhancedTimer __update_timer1;
    private CEnhancedLabel __update_lbllastversion;
    private CEnhancedLabel __update_lblsize;
    private CEnhancedTextBox __update_txtwhatsnew;
    private CEnhancedLabel __update_lblversion;
    private CEnhancedPanel __update_panelcover4;
    private CEnhancedMenu __update_mncancel;
    private CEnhancedMenu __update_mncheck;
    private MainMenu.MainMenu __update_mainmenu;
    private HTTP.WebRequest __update_updaterequest;
    private MainMenu.MenuItem __update_menuitemleft;
    private ProgressBar.ProgressBar __update_bar;
    private HTTP.WebResponse __update_updateresponse;
    private MainMenu.MenuItem __update_menuitemright;
    private Regex.Match __xml_xmlmatch;
    private Regex.Regex __xml_xmlregex;
    private XML.XMLReader __xml_rdr;
    private XML.XMLWriter __xml_wtr;
    private Email.Contact __choosecontact_selectedcontact;
    private Door.Object __choosecontact_cont;
    private CEnhancedForm __journal_formjournal;
    private draleVik.draleVik.fgImageList __journal_fgimagelist;
    private Listview.Listview.ColumnType __journal_coltype;
    private ArrayList __journal_statuslist;
    private Listview.Listview.Listview __journal_lv;
    private ArrayList __journal_xmllist;
    private CEnhancedMenu __journal_mnaction;
    private CEnhancedMenu __journal_mnrefresh;
    private CEnhancedMenu __journal_mnclear;
    private CEnhancedMenu __journal_mnclose;
    private CEnhancedForm __main_formsend;
    private CryptoEx.Base64 __main_b64;
    private Regex.Regex __main_regexfromphone;
    private FormLib.FormLib __main_flb;
    private ArrayList __main_imagelist;
    private CEnhancedImageButton __main_btncontact;
    private Door.Event __main_letterscounter;
    private Regex.Regex __main_regexpreparephonenumber;
    private CEnhancedPanel __main_panelformat;
    private CEnhancedRadioBtn __main_rbformatwappush;
    private CEnhancedRadioBtn __main_rbformatflash;
    private CEnhancedRadioBtn __main_rbformatnormal;
    private CEnhancedPanel __main_panelinfo;
    private CEnhancedImage __main_imgmail;
    private CEnhancedImage __main_imgpencil;
    private CEnhancedImageButton __main_btngetcredits;
    private CEnhancedLabel __main_lblcreditscounter;
    private CEnhancedLabel __main_lblmessagescounter;
    private CEnhancedLabel __main_lblwordscounter;
    private CEnhancedTextBox __main_txtmessage;
    private CEnhancedTextBox __main_txtfromphone;
    private Regex.Regex __main_regexmessage;
    private CEnhancedLabel __main_label2;
    private CEnhancedLabel __main_label1;
    private CEnhancedTextBox __main_txttophone;
    private CEnhancedPanel __main_panelcover1;
    private CEnhancedMenu __main_mnaction;
    private CEnhancedMenu __main_mnjournal;
    private CEnhancedMenu __main_mnsettings;
    private CEnhancedMenu __main_mnregister;
    private CEnhancedMenu __main_mnupdate;
    private CEnhancedMenu __main_mnhelp;
    private CEnhancedMenu __main_mnexit;
    private CEnhancedMenu __main_mnsend;
    private Door.Object __main_obj;
    private BinaryFile.BinaryFile __core_stream;
    private HTTP.WebResponse __core_response;
    private HTTP.WebRequest __core_request;
    private Bitwise.Bitwise __core_bit;
    private CEnhancedForm __registration_formregister;
    private CEnhancedLabel __registration_label8;
    private CEnhancedLabel __registration_label7;
    private CEnhancedLabel __registration_label6;
    private CEnhancedLabel __registration_label4;
    private CEnhancedTextBox __registration_txtpass;
    private CEnhancedTextBox __registration_txtemail;
    private Regex.Regex __registration_regexpassword;
    private Regex.Regex __registration_regexemail;
    private CEnhancedPanel __registration_panelcover3;
    private CEnhancedMenu __registration_mncancel;
    private CEnhancedMenu __registration_mnregister;
    private CEnhancedForm __settings_formsettings;
    private CEnhancedPanel __settings_panelauthorization;
    private CEnhancedTextBox __settings_txtpass;
    private CEnhancedTextBox __settings_txtid;
    private CEnhancedLabel __settings_label1;
    private CEnhancedLabel __settings_label2;
    private CEnhancedPanel __settings_panelabout;
    private CEnhancedImage __settings_imgicon;
    private CEnhancedLabel __settings_label6;
    private CEnhancedLabel __settings_label5;
    private CEnhancedLabel __settings_label4;
    private CEnhancedLabel __settings_lblversioninfo;
    private CEnhancedPanel __settings_panelconnection;
    private CEnhancedNumUpDown __settings_txtproxyport;
    private CEnhancedTextBox __settings_txtproxypassword;
    private CEnhancedLabel __settings_label8;
    private CEnhancedLabel __settings_label9;
    private CEnhancedTextBox __settings_txtproxylogin;
    private CEnhancedLabel __settings_label7;
    private CEnhancedLabel __settings_label3;
    private CEnhancedCheckBox __settings_chkuseproxy;
    private CEnhancedTextBox __settings_txtproxyhost;
    private TabControl.TabControl __settings_tbc;
    private CEnhancedMenu __settings_mncancel;
    private CEnhancedMenu __settings_mnsave;

#endregion
#region DoEvents
        /// <summary>
        /// Invariant culture used for every number parse and ToString, so stored values such as
        /// "1.0" read the same whatever the device locale.
        /// </summary>
        public static System.Globalization.CultureInfo cul = System.Globalization.CultureInfo.InvariantCulture;
        /// <summary>
        /// Resume step for __screen_resize: 0 means start from the beginning, 1 to 3 mean skip that
        /// many steps on the next call.
        /// </summary>
        private int err__screen_resize;
        private int err__status_show;
        private int err__settings_readsettings;
        private int err__core_post;


        #endregion
        }
}
