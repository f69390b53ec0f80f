/*
 * Gathers Windows window-message identifiers as public static int fields, each named after its
 * message, so other code can compare a message number with a name instead of a literal. Every
 * member is static and the constructor builds an instance with no state. The fields are neither
 * const nor readonly, so they can't be switch case labels and any code may reassign them;
 * comparisons use == and depend on nobody writing to them.
 */
namespace vallera.system
{
    public class HRWM_Codes
    {
	    /// <summary>
	    /// The table starts at 0x0000 but skips numbers such as 0x0004, 0x0009 and 0x0017; a lookup
	    /// by value for a skipped number matches no field.
	    /// </summary>
	    public static int WM_NULL = 0x0000;
	    public static int WM_CREATE = 0x0001;
	    public static int WM_DESTROY = 0x0002;
	    public static int WM_MOVE = 0x0003;
	    public static int WM_SIZE = 0x0005;
	       
	    public static int WM_ACTIVATE = 0x0006;

	    public static int WM_SETFOCUS = 0x0007;
	    public static int WM_KILLFOCUS = 0x0008;
	    public static int WM_ENABLE = 0x000A;
	    public static int WM_SETREDRAW = 0x000B;
	    public static int WM_SETTEXT = 0x000C;
	    public static int WM_GETTEXT = 0x000D;
	    public static int WM_GETTEXTLENGTH = 0x000E;
	    public static int WM_PAINT = 0x000F;
	    public static int WM_CLOSE = 0x0010;
	    public static int WM_QUERYENDSESSION = 0x0011;
	    public static int WM_QUIT = 0x0012;
	    public static int WM_QUERYOPEN = 0x0013;
	    public static int WM_ERASEBKGND = 0x0014;
	    public static int WM_SYSCOLORCHANGE = 0x0015;
	    public static int WM_ENDSESSION = 0x0016;
	    public static int WM_SHOWWINDOW = 0x0018;
	    public static int WM_CTLCOLOR = 0x0019;
	    /// <summary>
	    /// WM_WININICHANGE and the next field both hold 0x001A, so a value-to-name mapping over
	    /// these fields finds two names for one number, and either name matches the same messages.
	    /// </summary>
	    public static int WM_WININICHANGE = 0x001A;
	    public static int WM_SETTINGCHANGE = 0x001A;
	    public static int WM_DEVMODECHANGE = 0x001B;
	    public static int WM_ACTIVATEAPP = 0x001C;
	    public static int WM_FONTCHANGE = 0x001D;
	    public static int WM_TIMECHANGE = 0x001E;
	    public static int WM_CANCELMODE = 0x001F;
	    public static int WM_SETCURSOR = 0x0020;
	    public static int WM_MOUSEACTIVATE = 0x0021;
	    public static int WM_CHILDACTIVATE = 0x0022;
	    public static int WM_QUEUESYNC = 0x0023;
	    public static int WM_GETMINMAXINFO = 0x0024;

	    /// <summary>
	    /// 0x0025 has no field between WM_GETMINMAXINFO and this one, and 0x0029 is skipped just
	    /// below.
	    /// </summary>
	    public static int WM_PAINTICON = 0x0026;
	    public static int WM_ICONERASEBKGND = 0x0027;
	    public static int WM_NEXTDLGCTL = 0x0028;
	    public static int WM_SPOOLERSTATUS = 0x002A;
	    public static int WM_DRAWITEM = 0x002B;
	    public static int WM_MEASUREITEM = 0x002C;
	    public static int WM_DELETEITEM = 0x002D;
	    public static int WM_VKEYTOITEM = 0x002E;
	    public static int WM_CHARTOITEM = 0x002F;
	    public static int WM_SETFONT = 0x0030;
	    public static int WM_GETFONT = 0x0031;
	    public static int WM_SETHOTKEY = 0x0032;
	    public static int WM_GETHOTKEY = 0x0033;
	    public static int WM_QUERYDRAGICON = 0x0037;
	    public static int WM_COMPAREITEM = 0x0039;
	    public static int WM_GETOBJECT = 0x003D;
	    public static int WM_COMPACTING = 0x0041;
	    public static int WM_COMMNOTIFY = 0x0044;  /* no longer suported */
	    public static int WM_WINDOWPOSCHANGING = 0x0046;
	    public static int WM_WINDOWPOSCHANGED = 0x0047;

	    public static int WM_POWER = 0x0048;
        public static int WM_COPYDATA = 0x004A;
        public static int WM_CANCELJOURNAL = 0x004B;
	    public static int WM_NOTIFY = 0x004E;
	    public static int WM_INPUTLANGCHANGEREQUEST = 0x0050;
	    public static int WM_INPUTLANGCHANGE = 0x0051;
	    public static int WM_TCARD = 0x0052;
	    public static int WM_HELP = 0x0053;
	    public static int WM_USERCHANGED = 0x0054;
	    public static int WM_NOTIFYFORMAT = 0x0055;


	    /// <summary>
	    /// Numbers from 0x0056 to 0x007A have no field; the table resumes here.
	    /// </summary>
	    public static int WM_CONTEXTMENU = 0x007B;
	    public static int WM_STYLECHANGING = 0x007C;
	    public static int WM_STYLECHANGED = 0x007D;
	    public static int WM_DISPLAYCHANGE = 0x007E;
	    public static int WM_GETICON = 0x007F;
	    public static int WM_SETICON = 0x0080;

        /// <summary>
        /// 0x0081 to 0x0088 run without gaps, eight fields, followed by a separate run of ten from
        /// 0x00A0 to 0x00A9.
        /// </summary>
        public static int WM_NCCREATE = 0x0081;
        public static int WM_NCDESTROY = 0x0082;
        public static int WM_NCCALCSIZE = 0x0083;
        public static int WM_NCHITTEST = 0x0084;
        public static int WM_NCPAINT = 0x0085;
        public static int WM_NCACTIVATE = 0x0086;
        public static int WM_GETDLGCODE = 0x0087;
	    public static int WM_SYNCPAINT = 0x0088;
	    public static int WM_NCMOUSEMOVE = 0x00A0;
	    public static int WM_NCLBUTTONDOWN = 0x00A1;
	    public static int WM_NCLBUTTONUP = 0x00A2;
	    public static int WM_NCLBUTTONDBLCLK = 0x00A3;
	    public static int WM_NCRBUTTONDOWN = 0x00A4;
	    public static int WM_NCRBUTTONUP = 0x00A5;
	    public static int WM_NCRBUTTONDBLCLK = 0x00A6;
	    public static int WM_NCMBUTTONDOWN = 0x00A7;
	    public static int WM_NCMBUTTONUP = 0x00A8;
	    public static int WM_NCMBUTTONDBLCLK = 0x00A9;
	    
	    /// <summary>
	    /// WM_KEYDOWN through WM_KEYLAST span 0x0100 to 0x0108, nine values, so a check value &gt;=
	    /// WM_KEYDOWN &amp;&amp; value &lt;= WM_KEYLAST covers this whole block.
	    /// </summary>
	    public static int WM_KEYDOWN = 0x0100;
	    public static int WM_KEYUP = 0x0101;
	    public static int WM_CHAR = 0x0102;
	    public static int WM_DEADCHAR = 0x0103;
	    public static int WM_SYSKEYDOWN = 0x0104;
	    public static int WM_SYSKEYUP = 0x0105;
	    public static int WM_SYSCHAR = 0x0106;
	    public static int WM_SYSDEADCHAR = 0x0107;
	    public static int WM_KEYLAST = 0x0108;

	    public static int WM_IME_STARTCOMPOSITION = 0x010D;
	    public static int WM_IME_ENDCOMPOSITION = 0x010E;
	    public static int WM_IME_COMPOSITION = 0x010F;
	    /// <summary>
	    /// WM_IME_KEYLAST equals WM_IME_COMPOSITION at 0x010F, so the block from 0x010D holds three
	    /// values and its upper bound is itself a listed message.
	    /// </summary>
	    public static int WM_IME_KEYLAST = 0x010F;

        /// <summary>
        /// 0x0110 to 0x0117 run without gaps, eight fields; 0x0118 to 0x011E are skipped before
        /// WM_MENUSELECT.
        /// </summary>
        public static int WM_INITDIALOG = 0x0110;
        public static int WM_COMMAND = 0x0111;
        public static int WM_SYSCOMMAND = 0x0112;
        public static int WM_TIMER = 0x0113;
        public static int WM_HSCROLL = 0x0114;
        public static int WM_VSCROLL = 0x0115;
        public static int WM_INITMENU = 0x0116;
        public static int WM_INITMENUPOPUP = 0x0117;

	    public static int WM_MENUSELECT = 0x011F;
        public static int WM_MENUCHAR = 0x0120;
	    public static int WM_ENTERIDLE = 0x0121;
	    public static int WM_MENURBUTTONUP = 0x0122;
	    public static int WM_MENUDRAG = 0x0123;
	    public static int WM_MENUGETOBJECT = 0x0124;
	    public static int WM_UNINITMENUPOPUP = 0x0125;
	    public static int WM_MENUCOMMAND = 0x0126;


	    /// <summary>
	    /// 0x0132 to 0x0138 run without gaps, seven fields, apart from WM_CTLCOLOR at 0x0019 above.
	    /// </summary>
	    public static int WM_CTLCOLORMSGBOX = 0x0132;
	    public static int WM_CTLCOLOREDIT = 0x0133;
	    public static int WM_CTLCOLORLISTBOX = 0x0134;
	    public static int WM_CTLCOLORBTN = 0x0135;
	    public static int WM_CTLCOLORDLG = 0x0136;
	    public static int WM_CTLCOLORSCROLLBAR = 0x0137;
	    public static int WM_CTLCOLORSTATIC = 0x0138;

	    
	    /// <summary>
	    /// 0x0200 to 0x020A run without gaps, eleven fields.
	    /// </summary>
	    public static int WM_MOUSEMOVE = 0x0200;
	    public static int WM_LBUTTONDOWN = 0x0201;
	    public static int WM_LBUTTONUP = 0x0202;
	    public static int WM_LBUTTONDBLCLK = 0x0203;
	    public static int WM_RBUTTONDOWN = 0x0204;
	    public static int WM_RBUTTONUP = 0x0205;
	    public static int WM_RBUTTONDBLCLK = 0x0206;
	    public static int WM_MBUTTONDOWN = 0x0207;
	    public static int WM_MBUTTONUP = 0x0208;
	    public static int WM_MBUTTONDBLCLK = 0x0209;
	    public static int WM_MOUSEWHEEL = 0x020A;

	    /// <summary>
	    /// 0x0217 and 0x0218 have no field before WM_DEVICECHANGE.
	    /// </summary>
	    public static int WM_PARENTNOTIFY = 0x0210;
	    public static int WM_ENTERMENULOOP = 0x0211;
	    public static int WM_EXITMENULOOP = 0x0212;
	    public static int WM_NEXTMENU = 0x0213;
	    public static int WM_SIZING = 0x0214;
	    public static int WM_CAPTURECHANGED = 0x0215;
	    public static int WM_MOVING = 0x0216;
	    public static int WM_DEVICECHANGE = 0x0219;
	    
	    /// <summary>
	    /// 0x0220 to 0x0229 give ten fields; the next group starts at 0x0230.
	    /// </summary>
	    public static int WM_MDICREATE = 0x0220;
	    public static int WM_MDIDESTROY = 0x0221;
	    public static int WM_MDIACTIVATE = 0x0222;
	    public static int WM_MDIRESTORE = 0x0223;
	    public static int WM_MDINEXT = 0x0224;
	    public static int WM_MDIMAXIMIZE = 0x0225;
	    public static int WM_MDITILE = 0x0226;
	    public static int WM_MDICASCADE = 0x0227;
	    public static int WM_MDIICONARRANGE = 0x0228;
	    public static int WM_MDIGETACTIVE = 0x0229;

	    
	    public static int WM_MDISETMENU = 0x0230;
	    public static int WM_ENTERSIZEMOVE = 0x0231;
	    public static int WM_EXITSIZEMOVE = 0x0232;
	    public static int WM_DROPFILES = 0x0233;
	    public static int WM_MDIREFRESHMENU = 0x0234;
	    
	    /// <summary>
	    /// 0x0287 and 0x0289 to 0x028F are skipped in this group, and 0x02A2 between the two fields
	    /// after it.
	    /// </summary>
	    public static int WM_IME_SETCONTEXT = 0x0281;
	    public static int WM_IME_NOTIFY = 0x0282;
	    public static int WM_IME_CONTROL = 0x0283;
	    public static int WM_IME_COMPOSITIONFULL = 0x0284;
	    public static int WM_IME_SELECT = 0x0285;
	    public static int WM_IME_CHAR = 0x0286;
	    public static int WM_IME_REQUEST = 0x0288; 
	    public static int WM_IME_KEYDOWN = 0x0290;
	    public static int WM_IME_KEYUP = 0x0291;

	    public static int WM_MOUSEHOVER = 0x02A1;
	    public static int WM_MOUSELEAVE = 0x02A3;

	    /// <summary>
	    /// 0x0300 to 0x0312 run without gaps, nineteen fields.
	    /// </summary>
	    public static int WM_CUT = 0x0300;
	    public static int WM_COPY = 0x0301;
	    public static int WM_PASTE = 0x0302;
	    public static int WM_CLEAR = 0x0303;
	    public static int WM_UNDO = 0x0304;
	    public static int WM_RENDERFORMAT = 0x0305;
	    public static int WM_RENDERALLFORMATS = 0x0306;
	    public static int WM_DESTROYCLIPBOARD = 0x0307;
	    public static int WM_DRAWCLIPBOARD = 0x0308;
	    public static int WM_PAINTCLIPBOARD = 0x0309;
	    public static int WM_VSCROLLCLIPBOARD = 0x030A;
	    public static int WM_SIZECLIPBOARD = 0x030B;
	    public static int WM_ASKCBFORMATNAME = 0x030C;
	    public static int WM_CHANGECBCHAIN = 0x030D;
	    public static int WM_HSCROLLCLIPBOARD = 0x030E;
	    public static int WM_QUERYNEWPALETTE = 0x030F;
	    public static int WM_PALETTEISCHANGING = 0x0310;
	    public static int WM_PALETTECHANGED = 0x0311;
	    public static int WM_HOTKEY = 0x0312;

	    public static int WM_PRINT = 0x0317;
	    public static int WM_PRINTCLIENT = 0x0318;


	    /// <summary>
	    /// These FIRST/LAST pairs bound inclusive ranges with no named members inside: 0x0358 to
	    /// 0x035F is 8 values, 0x0360 to 0x037F is 32, 0x0380 to 0x038F is 16; test with &gt;=
	    /// FIRST &amp;&amp; &lt;= LAST.
	    /// </summary>
	    public static int WM_HANDHELDFIRST = 0x0358;
	    public static int WM_HANDHELDLAST = 0x035F;

	    public static int WM_AFXFIRST = 0x0360;
	    public static int WM_AFXLAST = 0x037F;

	    public static int WM_PENWINFIRST = 0x0380;
	    public static int WM_PENWINLAST = 0x038F;



	    /// <summary>
	    /// WM_APP at 0x8000 sits above the smaller WM_USER at 0x0400; file order does not follow
	    /// value here, and matters only for WM_REFLECT.
	    /// </summary>
	    public static int WM_APP = 0x8000;
	    public static int WM_USER = 0x0400;
	    /// <summary>
	    /// Computed at type initialization: 0x0400 + 0x1C00 = 0x2000. Static initializers run in
	    /// textual order, so WM_USER must stay above this line; placed below, it would still be 0
	    /// here and this would become 0x1C00. A later assignment to WM_USER does not update this
	    /// value.
	    /// </summary>
	    public static int WM_REFLECT = (WM_USER + 0x1C00);


        /// <summary>
        /// Holds nothing; every member is reached through the type.
        /// </summary>
        public HRWM_Codes()
        {
        }
    }
}
