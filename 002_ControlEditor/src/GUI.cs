/*
 * Runs a form designer: the user describes one control at a time in form0, each description is
 * packed into a '^'-separated record in stctrl, and those records feed a live preview, generated
 * C# source shown in form1, and a text file that Load reads back. Menus are typed in form2 as
 * comma lists kept in tabmenu and tabmenuItem. All windows, tables and code buffers are static
 * fields shared by every handler, and dck carries the anchor, dock and font-style toggles from the
 * clicks that set them to writeform. Code generation appends to dec, fonc, fmain and ajout, which
 * each code command resets first.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.IO ;
using System.Collections.Generic;

namespace ControlEditor
{
	/// <summary>
	/// Every member is static, so a handler that changes a table changes it for preview, save and
	/// code generation alike; no instance of this class is ever needed.
	/// </summary>
	public class GUI
	{
		/// <summary>
		/// form0 is the control editor and the program's main window, form1 shows the generated
		/// source in editor, form2 edits the menu tables, and form4 (declared further down) gathers
		/// saved files for a project build.
		/// </summary>
		static Form form0 = new Form();
        static Form form1 = new Form();
        static Form form2 = new Form();

        /// <summary>
        /// menu is form0's menu bar, menu1 belongs to form1 and menu2 to form2; Main fills and
        /// assigns all three.
        /// </summary>
        static MainMenu menu = new MainMenu();
        static MainMenu menu1 = new MainMenu();
        static MainMenu menu2 = new MainMenu();
        
        static Label lLoc=new Label(); 
		static Label lSize=new Label(); 
        static Label lName = new Label();
        static Label lText=new Label();
        static Label Lcolor = new Label();
        static Label lAnchor = new Label();
        static Label lDock = new Label();
        static Label lId = new Label();
        static Label lScroll = new Label();

        static TextBox tName = new TextBox();
		static TextBox tId = new TextBox();
		static TextBox tLoc = new TextBox();
		static TextBox tSize = new TextBox();
		static TextBox tText=new TextBox();

        /// <summary>
        /// cEven lists tbeven, and its selected index is stored as the last record field; index 0
        /// is the placeholder and means no event handler is generated.
        /// </summary>
        static ComboBox cEven = new ComboBox();
        /// <summary>
        /// cAjout lists the names of the records in stctrl order, so its SelectedIndex is used
        /// directly as an index into stctrl and ctrlname; inserts, deletes and renames must keep
        /// both in step.
        /// </summary>
        static ComboBox cAjout = new ComboBox();
        
        static Button bAjout = new Button();
		static Button bNew = new Button();
		static Button bRen =new Button();
		static Button bTrash = new Button();
		static Button bEdit = new Button();
		/// <summary>
		/// lChoix holds the type of the control being edited; writeform stores its text as record
		/// field 0, and bModify only accepts a change when it equals the type of the selected
		/// record.
		/// </summary>
		static Label lChoix = new Label();

		static ComboBox cFcolor = new ComboBox();
        static ComboBox cBcolor = new ComboBox();
		/// <summary>
		/// cChoix lists Contrl in the same order as Contrlnom and ctcontrole, so one index picks
		/// the type, the default name prefix and the counter.
		/// </summary>
		static ComboBox cChoix=new ComboBox();

        static Label lAlign = new Label();
        static Label lFont = new Label();
        static ComboBox cTextAlign = new ComboBox();
        static ComboBox cFont = new ComboBox();
		static ComboBox cFontHeight=new ComboBox();
		static Button bgras=new Button();
		static Button bitalique=new Button();
		static Button bsurline=new Button();
		/// <summary>
		/// cScroll's index is stored as field 12 and reused as an index into scroll: 0 none, 1
		/// horizontal, 2 vertical, 3 both.
		/// </summary>
		static ComboBox cScroll = new ComboBox();

        static CheckBox Opwrap = new CheckBox();
        static CheckBox Opmulti = new CheckBox();
        static CheckBox Opchecked = new CheckBox();
        /// <summary>
        /// While Panelchecked is on, FixPanel holds a panel name and every record written gets that
        /// name as its parent panel in field 27.
        /// </summary>
        static CheckBox Panelchecked = new CheckBox();
        /// <summary>
        /// cList starts with a blank entry at index 0 meaning no tab page, followed by the page
        /// names of a TabControl with spaces turned into underscores; a selection above 0 is
        /// written into field 28.
        /// </summary>
        static ComboBox cList = new ComboBox();
		/// <summary>
		/// panel1 holds the five dock boxes, whose state lives in dck[5] to dck[9]; DockOk keeps at
		/// most one of them on.
		/// </summary>
		static Panel panel1 = new Panel();
		static PictureBox dockT = new PictureBox();
		static PictureBox dockB = new PictureBox();
		static PictureBox dockL = new PictureBox();
		static PictureBox dockR = new PictureBox();
		static PictureBox dockC = new PictureBox();

        /// <summary>
        /// Checking "Hidden" writes 1 into field 16 and becomes Visible=false in the preview and
        /// the generated code; "Disable" does the same through field 17 and Enabled=false.
        /// </summary>
        static CheckBox chvisible = new CheckBox();
        static CheckBox chenabled = new CheckBox();

        static Label ldock = new Label();
		/// <summary>
		/// panel2 holds the anchor boxes: dck[0] to dck[3] are independent toggles, and the centre
		/// box switches all four at once.
		/// </summary>
		static Panel panel2 = new Panel();
		static PictureBox anchorT = new PictureBox();
		static PictureBox anchorB = new PictureBox();
		static PictureBox anchorL = new PictureBox();
		static PictureBox anchorR = new PictureBox();
		static PictureBox anchorC = new PictureBox();

		static Label lanchor = new Label();
		/// <summary>
		/// editor receives the generated source; menuCodeSave_Copy writes its text to a file
		/// exactly as shown.
		/// </summary>
		static TextBox editor = new TextBox();
        static Label lIt1 = new Label();
        static Label lIt2 = new Label();
        static Label lIt3 = new Label();

		/// <summary>
		/// cMenu lists the top-level names from tabmenu[0] and cMenu2 the second-level names of the
		/// chosen top item; their indexes j and k locate tabmenu[j+1] and tabmenuItem[j*20+k].
		/// </summary>
		static ComboBox cMenu = new ComboBox();
		static ComboBox cMenu2 = new ComboBox();
		static TextBox tMenu1=new TextBox();
		static TextBox tMenu2=new TextBox();
		static TextBox tMenu3=new TextBox();
		static Button bMenuEdit=new Button();
		static Button bMenuEdit2=new Button();
		static Button bGo=new Button();
		static Button bGo2=new Button();
		static Button bGo3=new Button();

		static Form form4=new Form();
		static Label lforms=new Label();
		static Button bselect=new Button();
		/// <summary>
		/// listbox1 shows only file names while tabform keeps the full paths at the same indexes,
		/// so every change to the list must shift tabform too.
		/// </summary>
		static ListBox listbox1=new ListBox();
		static Button bdelete=new Button();
		static Button bbuild=new Button();
		static Button bvga=new Button();
		/// <summary>
		/// When chvga is checked, Build doubles every location and size, as the Code VGA command
		/// does.
		/// </summary>
		static CheckBox chvga=new CheckBox();
		
		
		/// <summary>
		/// Capacity of stctrl and ctrlname; Add refuses once the list holds Maxtab-1 = 30 names,
		/// but only when a row is selected.
		/// </summary>
		static int Maxtab=31 ;
		/// <summary>
		/// Size of ctcontrole; equals the 20 entries of Contrl, which menu_Load walks with this
		/// bound.
		/// </summary>
		static int MaxCtrl=20;
		/// <summary>
		/// tabmenu slot 0 holds the comma list of top-level menus and slot j+1 the submenu list of
		/// top item j.
		/// </summary>
		static int MaxMenu=10;
		/// <summary>
		/// Row stride of tabmenuItem; the index arithmetic elsewhere uses the literal 20, which
		/// equals this value, giving 10*20 = 200 slots.
		/// </summary>
		static int MaxItem=20;
		/// <summary>
		/// Size of tabform; Main clears its 50 entries with a literal bound.
		/// </summary>
		static int Maxform=50;
		/// <summary>
		/// CRLF line break used for every line of generated code.
		/// </summary>
		public static string newLine="\r\n" ;
		/// <summary>
		/// dck layout: 0 to 3 anchor Top, Left, Bottom, Right; 4 remembers whether the centre
		/// anchor box turned all four on; 5 to 9 dock Top, Left, Bottom, Right, Fill; 11 to 13
		/// bold, italic, underline. The anchor and dock orders match record fields 18 to 21 and 22
		/// to 26.
		/// </summary>
		static bool[] dck=new bool[15] ;
		/// <summary>
		/// Only indexes 11 to 13 are copied here, by memodck and restauredck.
		/// </summary>
		static bool[] memdck=new bool[15] ;
        /// <summary>
        /// dec collects the header and field declarations, fonc the empty event handler stubs,
        /// fmain the body of Main that sets properties, and ajout the Controls.Add and Menu
        /// assignments; they are joined in that order, so parent links come after every property
        /// assignment.
        /// </summary>
        static string dec="" ;
        static string fonc="" ;
        static string fmain="" ;
		static string ajout="";
		/// <summary>
		/// Full paths of the project's saved files, at the same index as their rows in listbox1.
		/// </summary>
		static string[] tabform=new string[Maxform];
		/// <summary>
		/// Per-type counter used for default names; menu_Load also counts each loaded record's
		/// type, so New keeps numbering after the loaded controls.
		/// </summary>
		static int[] ctcontrole=new int[MaxCtrl] ;
		/// <summary>
		/// Each non-empty entry is one record of 30 '^'-joined fields: 0 type, 1 name, 2 tab index,
		/// 3 location "x,y", 4 size "w,h", 5 text or comma list, 6 align, 7 fore colour, 8 back
		/// colour, 9 font, 10 style code, 11 font height, 12 scrollbars, 13 checked, 14 multiline,
		/// 15 wrap, 16 hidden, 17 disabled, 18 to 21 anchors, 22 to 26 docks, 27 parent panel, 28
		/// parent tab page, 29 event. Entry 0 is the form record.
		/// </summary>
		static string[] stctrl =new string[Maxtab];
		/// <summary>
		/// Names at the same index as stctrl, compared by the duplicate-name check in bAjout_Click.
		/// </summary>
		static string[] ctrlname =new string[Maxtab];
		/// <summary>
		/// Comma lists of menu names; see MaxMenu for the slot meaning.
		/// </summary>
		static string[] tabmenu =new string[MaxMenu];
		/// <summary>
		/// Third-level comma lists: slot j*20+k holds the items under submenu k of top item j.
		/// </summary>
		static string[] tabmenuItem =new string[MaxItem*MaxMenu];
		/// <summary>
		/// Name of the panel that receives new controls while fixed-panel mode is on; empty means
		/// none.
		/// </summary>
		static string FixPanel="";
		/// <summary>
		/// Type names written into field 0 and emitted as System.Windows.Forms.&lt;type&gt;, so
		/// each must match a real WinForms class name.
		/// </summary>
		static string[] Contrl ={ 	"Form","TabControl","Panel","Label",
									"Button","TextBox","ListBox","ListView",
									"ComboBox","NumericUpDown","CheckBox","RadioButton",
									"PictureBox", "HScrollBar","VScrollBar","ProgressBar",
									"TrackBar","MonthCalendar","TreeView","Splitter"};
		/// <summary>
		/// Lowercase default-name prefixes, e.g. the second New for Button proposes "button2".
		/// </summary>
		static string[] Contrlnom ={"form","tabcontrol","panel","label",
									"button","textbox","listbox","listview",
									"combobox","numericupdown","checkbox","radiobutton",
									"picturebox","hscrollbar","vscrollbar","progressbar",
									"trackbar","monthcalendar","treeview","splitter"};
		/// <summary>
		/// Index 0 is a placeholder meaning no event; the other names are emitted verbatim as event
		/// and handler-name parts.
		/// </summary>
		static string[] tbeven ={"Evens...","Click","DoubleClick","GotFocus",
								"LostFocus","TextChanged","Validated",
								"SelectedValueChanged","SelectedIndexChanged",
								"KeyUp","KeyPress","KeyDown"};

		/// <summary>
		/// Index 0 is blank and means unset; the other names are emitted as System.Drawing.Color
		/// members, and menu_Visu's ccolor repeats the same order.
		/// </summary>
		static string[] tcolor ={" ","Black","White","Gray",
							"LightGray","Blue","LightBlue","Cyan","LightCyan",
							"Green","LightGreen","Red",
							"Pink","LightPink","Yellow","LightYellow",
							"Brown","Beige","Chocolate","Gold","Indigo",
							"Magenta","Maroon","Navy","Olive","Orange","Tomato"};
		
		/// <summary>
		/// Font heights picked by field 11 and emitted with an F suffix; for example index 7 gives
		/// "10", written as 10F.
		/// </summary>
		static  string[] tfh={" ","4","5","6",
							"7","8","9","10",
							"11","12","14","16",
							"20","24","28","36"};
		/// <summary>
		/// Index 0 means no alignment; the others are emitted as HorizontalAlignment members
		/// through field 6.
		/// </summary>
		static string[] align ={" ","Left","Center","Right"} ;
		/// <summary>
		/// Font family names picked by field 9; index 0 is blank and means no font is set.
		/// </summary>
		static string[] fnt = {" ","Tahoma","Courier New"};
		static string[] fntprop = {" ","Regular","Bold","Italic","Underline","Strikeout"};
		/// <summary>
		/// Names emitted as ScrollBars members through field 12.
		/// </summary>
		static string[] scroll={" ","Horizontal","Vertical","Both"};
	

		/// <summary>
		/// Builds all four windows, wires every handler, fills the choice lists from the static
		/// tables and clears the record and menu tables, then runs form0 modally; Main returns when
		/// form0 closes.
		/// </summary>
		public static void Main()
		{
			form0.Text="Control Editor";
   			form0.Name = "form0";

			form1.Text="Code Editor";
			form1.Name = "form1";

			form2.Text="Menu Editor";
			form2.Name = "form2";

			form4.Text="Build project";
			form4.Name="form4";
			

			// Paired with ResumeLayout(false) after all of form0's controls are added.
			form0.SuspendLayout();
		
			MenuItem menuItem1=new MenuItem();
			MenuItem menuItem2=new MenuItem();
			MenuItem menuItem3=new MenuItem();
			MenuItem menuItem4=new MenuItem();
			MenuItem menuItem5=new MenuItem();
			MenuItem menuItem6=new MenuItem();
			MenuItem menuItem7=new MenuItem();
			MenuItem menuItem8=new MenuItem();
			MenuItem menuItem9=new MenuItem() ;
			MenuItem menuItem10=new MenuItem();
			MenuItem menuItem11=new MenuItem();

			menuItem11.Text="  About";
			menuItem1.Text="Edit";
			menuItem2.Text="Code";
			menuItem3.Text="Code VGA";
			menuItem4.Text="Clear Form";
			menuItem5.Text="Init program";
			menuItem6.Text="Menu";
			menuItem7.Text="Load";
			menuItem8.Text="Save";
			menuItem9.Text="Project";
			menuItem10.Text="  Visu";

			// form0's bar shows Edit, Visu and About; Edit holds Code, Code VGA, Menu, Project,
			// Clear Form, Init program, Load and Save in that order.
			menu.MenuItems.Add(menuItem1);
			menu.MenuItems.Add(menuItem10);
			menu.MenuItems.Add(menuItem11);
			
			menuItem1.MenuItems.Add(menuItem2);
			menuItem1.MenuItems.Add(menuItem3);
			menuItem1.MenuItems.Add(menuItem6);
			menuItem1.MenuItems.Add(menuItem9);
			menuItem1.MenuItems.Add(menuItem4);	
			menuItem1.MenuItems.Add(menuItem5);
			menuItem1.MenuItems.Add(menuItem7);
			menuItem1.MenuItems.Add(menuItem8);
			
			menuItem11.Click+= new EventHandler (menu_About);
			menuItem10.Click+= new EventHandler (menu_Visu);
			menuItem2.Click+= new EventHandler (menu_Code);
			menuItem3.Click+= new EventHandler (menu_CodeVGA);
			menuItem5.Click+= new EventHandler (menu_Init);
			menuItem4.Click+= new EventHandler (menu_Clear);
			menuItem6.Click+= new EventHandler (menu_Click);
			menuItem7.Click+= new EventHandler (menu_Load);
			menuItem8.Click+= new EventHandler (menu_Save);
			menuItem9.Click+= new EventHandler (menu_Project) ;

			MenuItem menu2Item1=new MenuItem();
			
			menu2Item1.Text="Select";
			
			
			// form1's Select item only selects all text in the code editor; its Save item writes
			// that text to a file.
			menu1.MenuItems.Add(menu2Item1);

			menu2Item1.Click  += new EventHandler (menu_Copy);

			MenuItem menu2Item2=new MenuItem();
			
			menu2Item2.Text="Save";

			menu1.MenuItems.Add(menu2Item2);

			menu2Item2.Click  += new EventHandler (menuCodeSave_Copy);
           
			MenuItem menu2Item3=new MenuItem();
			
			menu2Item3.Text="Ok";
			
			
			// form2's Ok only closes the window, since the Add buttons already stored each menu
			// list.
			menu2.MenuItems.Add(menu2Item3);
			menu2Item3.Click  += new EventHandler (menu_Ok);
            
            //
			//  Label
			//
			lChoix.Location = new System.Drawing.Point(4, 6);
			lChoix.Size=new System.Drawing.Size(90, 18);
			lChoix.Text="Form";
			lChoix.Name = "lChoix";
			
            //
            //  ComboBox
            //
			cChoix.Location = new System.Drawing.Point(4,25);
			cChoix.Size=new System.Drawing.Size(88,25);
			cChoix.Name = "cChoix";
            
			cEven.Location = new System.Drawing.Point(96, 1);
			cEven.Size = new System.Drawing.Size(131, 25);
			cEven.Text = "" ;
			cEven.Name = "cEven";
			
			cAjout.Location = new System.Drawing.Point(96, 25);
			cAjout.Size = new System.Drawing.Size(131, 25) ;
			cAjout.Text = "";
			cAjout.Name = "cAjout";
            
            //
			// Button ok
			//
			bAjout.Location = new System.Drawing.Point(186, 50);
			bAjout.Size = new System.Drawing.Size(39, 22);
			bAjout.Text = "Add";
			bAjout.Name = "bAjout";
			bAjout.Click += new EventHandler(bAjout_Click);
			
			bEdit.Location = new System.Drawing.Point(92, 50);
			bEdit.Size = new System.Drawing.Size(37, 22);
			bEdit.Text = "Edit";
			bEdit.Name = "bEdit";
			bEdit.Click += new EventHandler(bEdit_Click);

			bRen.Location = new System.Drawing.Point(132, 50);
			bRen.Size = new System.Drawing.Size(51, 22);
			bRen.Text="Modify";
			bRen.Name = "bRen";
			bRen.Click += new EventHandler(bModify_Click);

			bTrash.Location = new System.Drawing.Point(44, 50);
			bTrash.Size = new System.Drawing.Size(45, 22);
            bTrash.Text = "Trash";
			bTrash.Name = "bTrash";
			bTrash.Click += new EventHandler(bTrash_Click);
			
			
			bNew.Location = new System.Drawing.Point(4, 50);
			bNew.Size = new System.Drawing.Size(37, 22) ;
			bNew.Text = "New";
			bNew.Name = "bNew";
			bNew.Click += new EventHandler(bNew_Click);

			
			
			//
			// Label
			//
			
			lLoc.Location = new System.Drawing.Point(1, 102);
			lLoc.Size=new System.Drawing.Size(58, 25);
			lLoc.Text="Loc X,Y";
			lLoc.Name = "lLoc";
			
			lSize.Location = new System.Drawing.Point(127, 102);
			lSize.Size = new System.Drawing.Size(30, 22) ;
			lSize.Text = "W,H";
			lSize.Name = "lSize";
			
			lName.Location = new System.Drawing.Point(1, 77);
			lName.Size = new System.Drawing.Size(58, 25) ;
			lName.Text = "Name";
			lName.Name = "lName";
			
			lText.Location = new System.Drawing.Point(1, 127);
			lText.Size = new System.Drawing.Size(58, 25) ;
			lText.Text = "Text";
			lText.Name = "lText";
			
			Lcolor.Location = new System.Drawing.Point(1, 177);
			Lcolor.Size = new System.Drawing.Size(58, 25) ;
			Lcolor.Text = "Color F, B" ;
			Lcolor.Name = "Lcolor";
			
            lId.Location = new System.Drawing.Point(148, 77);
            lId.Size=new System.Drawing.Size(40, 22);
            lId.Text = "Index";
            lId.Name = "lId";


			
       		//
			//  TextBox
			//
			tName.Location = new System.Drawing.Point(60, 75);
			tName.Size = new System.Drawing.Size(80, 25) ;
			tName.Text = "" ;
			tName.Name = "tName";
			
            tId.Location = new System.Drawing.Point(189, 75);
            tId.Size = new System.Drawing.Size(36, 25);
            tId.Text = "" ;
            tId.Name = "tId";

			tLoc.Location = new System.Drawing.Point(60, 100);
			tLoc.Size = new System.Drawing.Size(57, 25) ;
			tLoc.Text = "" ;
			tLoc.Name = "tLoc";
			
			tSize.Location = new System.Drawing.Point(162, 100);
			tSize.Size = new System.Drawing.Size(63, 25) ;
			tSize.Text = "" ;
			tSize.Name = "tSize";
			
			tText.Location = new System.Drawing.Point(60, 125);
			tText.Size = new System.Drawing.Size(165, 25) ;
			tText.Text = "" ;
			tText.Name = "tText";

			//
			// ComboBox
			//
            cFcolor.Location = new System.Drawing.Point(60, 175);
            cFcolor.Size=new System.Drawing.Size(80,25);
			cFcolor.Name = "cFcolor";

			cBcolor.Location = new System.Drawing.Point(143, 175);
			cBcolor.Size = new System.Drawing.Size(83, 25) ;
			cBcolor.Name = "cBcolor";

			cFont.Location = new System.Drawing.Point(60, 200);
			cFont.Size = new System.Drawing.Size(75, 25) ;
			cFont.Name = "cFont";

			bgras.Location = new System.Drawing.Point(138, 200);
			bgras.Size=new System.Drawing.Size(15,20);
			bgras.Name = "bgras" ;
			bgras.Text="B";
			bgras.BackColor=Color.LightGray;
			
			bgras.Click+= new EventHandler (bgras_Click);


			bitalique.Location = new System.Drawing.Point(156, 200);
			bitalique.Size=new System.Drawing.Size(15,20);
			bitalique.Name = "bitalique" ;
			bitalique.Text="I";
			bitalique.BackColor=Color.LightGray;

			bitalique.Click+= new EventHandler (bitalique_Click);

			bsurline.Location = new System.Drawing.Point(174, 200);
			bsurline.Size=new System.Drawing.Size(15,20);
			bsurline.Name = "bsurline" ;
			bsurline.Text="U";
			bsurline.BackColor=Color.LightGray;

			bsurline.Click+= new EventHandler(bsurline_Click);
			
			cFontHeight.Location = new System.Drawing.Point(191, 200);
			cFontHeight.Size=new System.Drawing.Size(35, 25);
			cFontHeight.Name = "cFontHeight";
            

			lAlign.Location = new Point(1, 152);
			lAlign.Size = new Size(50, 25);
			lAlign.Text = "Align" ;
			lAlign.Name = "lAlign";
			
			lFont.Location = new Point(1, 202);
			lFont.Size = new Size(58, 25);
			lFont.Text = "Font";
			lFont.Name = "lFont";
            
            lScroll.Location = new Point(1, 227);
            lScroll.Size = new Size(58, 22);
            lScroll.Text = "Scrollbars";
            lScroll.Name = "lScroll";

            Opmulti.Location = new Point(85, 245);
            Opmulti.Size = new Size(65, 25);
            Opmulti.Text = "Multiline";
            Opmulti.Name = "Opmulti";
       		
            Opwrap.Location = new Point(165, 245);
            Opwrap.Size = new Size(60, 25);
            Opwrap.Text = "Wrap";
            Opwrap.Name = "Opwrap";

            Opchecked.Location = new Point(7, 245);
            Opchecked.Size = new Size(70, 25);
            Opchecked.Text = "Checked";
            Opchecked.Name = "Opchecked";

            cList.Location = new Point(138, 225);
            cList.Size = new Size(88, 25);
            cList.Name = "cList";

            Panelchecked.Location = new Point (141, 149);
            Panelchecked.Size = new Size(85, 22);
            Panelchecked.Text="Fixed Panel";
            Panelchecked.Name = "Panelchecked";
            Panelchecked.Click += new EventHandler (Panelchecked_Click);

			
			cTextAlign.Location = new Point(60, 150);
			cTextAlign.Size = new Size(70, 25);
			cTextAlign.Name = "cTextAlign" ;

			//
			//  Panel dock
			//
			panel1.Location = new Point(174, 295);
			panel1.Size = new Size(50, 50);
			panel1.Name = "panel1";
			
			//
			// PictureBox
			//
			dockT.Location = new Point(13, 1) ;
			dockT.Size = new Size(24, 10);
			dockT.Name = "dockT";
			dockT.Click += new EventHandler(dockT_Click) ;
			dockT.BackColor=Color.Gray;

			dockB.Location = new System.Drawing.Point(13, 39);
			dockB.Size = new System.Drawing.Size(24, 10) ;
			dockB.Name = "dockB";
			dockB.Click += new EventHandler(dockB_Click) ;
			dockB.BackColor=Color.Gray;

			dockL.Location = new Point(1, 13);
			dockL.Size = new Size(10, 24);
			dockL.Click += new EventHandler(dockL_Click);
			dockL.BackColor=Color.Gray;
			
			dockR.Location = new Point(39, 13);
			dockR.Size = new Size(10, 24);
			dockR.Name = "dockR";
			dockR.Click += new EventHandler(dockR_Click);
			dockR.BackColor=Color.Gray;

			dockC.Location = new Point(13, 13);
			dockC.Size = new Size(24,24);
			dockC.Name = "dockC";
			dockC.Click += new EventHandler(dockC_Click);
			dockC.BackColor=Color.Gray;

            chvisible.Location = new Point(85, 295);
            chvisible.Size = new Size(90, 22);
            chvisible.Name = "chvisible";
            chvisible.Text = "Hidden";

            chenabled.Location = new Point(85, 317);
            chenabled.Size = new Size(90, 22);
            chenabled.Name = "chenabled";
            chenabled.Text = "Disable";
            

			ldock.Location = new Point(185, 275);
			ldock.Size = new Size(40, 22);
			ldock.Name = "ldock";
            ldock.Text = "Dock";
			

			//
			//  Panel anchor
			//
			
			panel2.Location = new Point(7, 295);
			panel2.Size = new Size(50, 50);
			panel2.Name = "panel2";
			
			//
			// PictureBox
			//
			anchorT.Location = new Point(13, 1) ;
			anchorT.Size = new Size(24, 10);
			anchorT.Name = "anchorT";
			anchorT.Click += new EventHandler(anchorT_Click) ;
			anchorT.BackColor=Color.Gray;

			anchorB.Location = new System.Drawing.Point(13, 39);
			anchorB.Size = new System.Drawing.Size(24, 10) ;
			anchorB.Name = "anchorB";
			anchorB.Click += new EventHandler(anchorB_Click) ;
			anchorB.BackColor=Color.Gray;
			
			anchorL.Location = new Point(1, 13);
			anchorL.Size = new Size(10, 24);
			anchorL.Click += new EventHandler(anchorL_Click);
			anchorL.BackColor=Color.Gray;
			
			anchorR.Location = new Point(39, 13);
			anchorR.Size = new Size(10, 24);
			anchorR.Name = "anchorR";
			anchorR.Click += new EventHandler(anchorR_Click);
			anchorR.BackColor=Color.Gray;
			
			anchorC.Location = new Point(13, 13);
			anchorC.Size = new Size(24,24);
			anchorC.Name = "anchorC";
			anchorC.Click += new EventHandler(anchorC_Click);
			anchorC.BackColor=Color.Gray;

			lanchor.Location = new Point(13, 275);
			lanchor.Size = new Size(40, 22);
			lanchor.Name = "lanchor";
            lanchor.Text = "Anchor";
			//
			//  TextBox
			//

			
			tMenu1.Location = new Point(4, 25);
			tMenu1.Size = new Size(230, 25) ;
			tMenu1.Text = "" ;
			tMenu1.Name = "tMenu1";
			
			tMenu2.Location = new Point(4, 105);
			tMenu2.Size = new Size(230, 25) ;
			tMenu2.Text = "" ;
			tMenu2.Name = "tMenu2";
			
			tMenu3.Location = new Point(4, 182);
			tMenu3.Size = new Size(230, 25);
			tMenu3.Text = "" ;
			tMenu3.Name = "tMenu3";

			//
			//  Button
			//
			bGo.Location = new Point(180, 54);
			bGo.Size = new System.Drawing.Size(50, 22);
			bGo.Text = "Add";
			bGo.Name = "bGo";
			bGo.Click += new EventHandler(bGo_Click) ;
			
			bGo2.Location = new Point(180, 133);
			bGo2.Size = new Size(50, 22);
			bGo2.Text = "Add";
			bGo2.Name = "bGo2";
			bGo2.Click += new EventHandler(bGo2_Click) ;
			
			bGo3.Location = new Point(180, 211);
			bGo3.Size = new Size(50, 22);
			bGo3.Text = "Add";
			bGo3.Name = "bGo3";
			bGo3.Click += new EventHandler(bGo3_Click) ;
		
			bMenuEdit.Location = new Point(120, 54);
			bMenuEdit.Size = new Size(50, 22);
			bMenuEdit.Text = "Edit";
			bMenuEdit.Name = "bMenuEdit";
			bMenuEdit.Click += new EventHandler(MenuEdit_Click) ;
			
			bMenuEdit2.Location = new Point(120, 133);
			bMenuEdit2.Size = new Size(50, 22);
			bMenuEdit2.Text = "Edit";
			bMenuEdit2.Name = "bMenuEdit2";
			bMenuEdit2.Click += new EventHandler(MenuEdit2_Click) ;
			
			//
			// Label
			//
			lIt1.Location= new Point(4, 6);
			lIt1.Size=new Size(60, 22);
			lIt1.Text="First Items";
			lIt1.Name="lIt1";
			lIt2.Location= new Point(4, 84);
			lIt2.Size = new Size(80, 22);
			lIt2.Text="Second Items";
			lIt2.Name = "lIt2";
			lIt3.Location = new Point(4, 162);
			lIt3.Size = new Size(80, 22);
			lIt3.Text = "Third Items";
			lIt3.Name = "lIt3";

			//
			//  ComboBox
			//
            cMenu.Location = new Point(4,54);
            cMenu.Size=new Size(103,25);
            cMenu.Text="" ;
			cMenu.Name = "cMenu";
			
			cMenu2.Location = new Point(4, 133);
			cMenu2.Size = new Size(103, 25) ;
			cMenu2.Text = "" ;
			cMenu2.Name = "cMenu2";

			// Every choice list starts at index 0, the blank entry that writeform stores as "0"
			// and code generation skips.
			for (int i=0; i<align.Length; i++)
				cTextAlign.Items.Add(align[i]);

				cTextAlign.SelectedIndex =0;
			
			cScroll.Location = new Point(60, 225);
			cScroll.Size = new Size(75, 25);
			cScroll.Name = "cTextAlign" ;

			lforms.Location = new Point(25,19);
			lforms.Size=new Size(80,22);
			lforms.Name="lforms";
			lforms.Text="Select Forms";
            
			bselect.Location=new Point(111,15);
			bselect.Size=new Size(80,25);
			bselect.Name="bselect";
			bselect.Text="Select";
			bselect.Click+= new EventHandler(bselect_Click);
			
			listbox1.Location=new Point(10,50);
			listbox1.Size=new Size(220,210);
			listbox1.Name="listbox1";
			
			bdelete.Location=new Point(90,260);
			bdelete.Size=new Size(60,25);
			bdelete.Name="bdelete";
			bdelete.Text="Delete";
			bdelete.Click+= new EventHandler(bdelete_Click);

			bbuild.Location=new Point(169,260);
			bbuild.Size=new Size(60,25);
			bbuild.Name="bbuild";
			bbuild.Text="Build";
			bbuild.Click+= new EventHandler(bbuild_Click);
			
			chvga.Location=new Point(20,260);
			chvga.Size=new Size(60,25);
			chvga.Name="chvga";
			chvga.Text="VGA";
			
			// Unused tabform slots hold "" instead of null.
			for(int i=0;i<50;i++)
				tabform[i]="";

			for (int i=0; i<scroll.Length; i++)
				cScroll.Items.Add(scroll[i]);
			
			cScroll.SelectedIndex=0;
				
			// Both colour lists come from tcolor, so fields 7 and 8 index the same names.
			for(int i=0;i<tcolor.Length;i++)
			{
				cFcolor.Items.Add(tcolor[i]);
				cBcolor.Items.Add(tcolor[i]);
			}
			cFcolor.SelectedIndex=0;
			cBcolor.SelectedIndex=0;

			for(int i=0;i<fnt.Length;i++)
				cFont.Items.Add(fnt[i]);

			cFont.SelectedIndex=0;
			
			
			for(int i=0;i<tfh.Length;i++)
				cFontHeight.Items.Add(tfh[i]);
			
			cFontHeight.SelectedIndex=0;
			// cChoix gets the Contrl order, which matches Contrlnom and ctcontrole index for
			// index.
			for(int i=0;i<Contrl.Length;i++)
			{
				cChoix.Items.Add(Contrl[i]);
			}
			cChoix.SelectedIndex=0;
			for(int i=0;i<tbeven.Length;i++)
				cEven.Items.Add(tbeven[i]);

			cEven.SelectedIndex=0;
			// Later code compares table entries with "" and calls Split on them, which would throw
			// on null entries, so every slot starts as "".
			for(int i=0;i<MaxItem*MaxMenu;i++)
				tabmenuItem[i] = "";
			for(int i=0;i<MaxMenu;i++)
				tabmenu[i] = "";
			for(int i=0;i<Maxtab;i++)
				stctrl[i] = "";
			
			// Docked to fill form1; multiline with both scrollbars and no wrapping, so long
			// generated lines stay on one line.
			editor.Location = new System.Drawing.Point(2,2);
			editor.Text = "" ;
			editor.Multiline = true;
			editor.ScrollBars =ScrollBars.Both;
			editor.WordWrap = false;
			editor.Dock=DockStyle.Fill;

            form0.Controls.Add(bNew);
            form0.Controls.Add(bRen);
            form0.Controls.Add(bTrash);
            form0.Controls.Add(lLoc);
            form0.Controls.Add(lSize);
            form0.Controls.Add(lName);
            form0.Controls.Add(lText);
            form0.Controls.Add(Lcolor);
            form0.Controls.Add(lId);
            form0.Controls.Add(tName);
            form0.Controls.Add(tId);
            form0.Controls.Add(tLoc);
            form0.Controls.Add(lScroll);
            form0.Controls.Add(tSize);
            form0.Controls.Add(tText);
            form0.Controls.Add(cEven);
            form0.Controls.Add(cAjout);
            form0.Controls.Add(bAjout);
			form0.Controls.Add(lChoix);
			form0.Controls.Add(cFcolor);
            form0.Controls.Add(cBcolor);
            form0.Controls.Add(cChoix);
			form0.Controls.Add(cFont);
			form0.Controls.Add(cFontHeight);
			form0.Controls.Add(cScroll);
			form0.Controls.Add(lAlign);
			form0.Controls.Add(lFont);
			form0.Controls.Add(cTextAlign);
            form0.Controls.Add(Opmulti);
            form0.Controls.Add(Opwrap);
            form0.Controls.Add(Opchecked);
            form0.Controls.Add(bEdit);
            form0.Controls.Add(Panelchecked);
            form0.Controls.Add(cList);
			form0.Controls.Add(panel1);
			panel1.Controls.Add(dockT);
			panel1.Controls.Add(dockB);
			panel1.Controls.Add(dockL);
			panel1.Controls.Add(dockR);
			panel1.Controls.Add(dockC);
			form0.Controls.Add(panel2);
			panel2.Controls.Add(anchorT);
			panel2.Controls.Add(anchorB);
			panel2.Controls.Add(anchorL);
			panel2.Controls.Add(anchorR);
			panel2.Controls.Add(anchorC);
			form0.Controls.Add(lanchor);
            form0.Controls.Add(chvisible);
            form0.Controls.Add(chenabled);
            form0.Controls.Add(bgras);
			form0.Controls.Add(bitalique);
			form0.Controls.Add(bsurline);
			form0.Controls.Add(ldock);
            form0.ResumeLayout(false);

			form1.Controls.Add(editor);

			form2.Controls.Add(tMenu1);
			form2.Controls.Add(tMenu2);
			form2.Controls.Add(tMenu3);
			form2.Controls.Add(bGo);
			form2.Controls.Add(bGo2);
			form2.Controls.Add(bGo3);
			form2.Controls.Add(lIt1);
			form2.Controls.Add(lIt2);
			form2.Controls.Add(lIt3);
			form2.Controls.Add(cMenu);
			form2.Controls.Add(cMenu2);
			form2.Controls.Add(bMenuEdit);
			form2.Controls.Add(bMenuEdit2);

			form1.Menu=menu1;
			form2.Menu=menu2;

			form0.Menu=menu;

			form4.Controls.Add(lforms);
			form4.Controls.Add(bselect);
			form4.Controls.Add(listbox1);
			form4.Controls.Add(bdelete);
			form4.Controls.Add(bbuild);
			form4.Controls.Add(chvga);

			form4.AutoScroll = true;
			form0.AutoScroll = true;
			form2.AutoScroll = true;
			
			// ShowDialog runs form0 modally; the other windows are opened from handlers with
			// ShowDialog as well.
			form0.ShowDialog();
		}



		/// <summary>
		/// Each dock box passes its position in the Top, Left, Bottom, Right, Fill order used by
		/// dck[5..9] and fields 22 to 26.
		/// </summary>
		private static void dockT_Click(object sender, EventArgs e)
		{
			DockOk(0);
		}
		private static void dockL_Click(object sender, EventArgs e)
		{
			DockOk(1);
		}
		private static void dockB_Click(object sender, EventArgs e)
		{
			DockOk(2);
		}
		private static void dockR_Click(object sender, EventArgs e)
		{
			DockOk(3);
		}
		private static void dockC_Click(object sender, EventArgs e)
		{
			DockOk(4);
		}

		/// <summary>
		/// Turning a box on clears the others through DockNull, so at most one dock side is set;
		/// turning it off clears only that box. Example: clicking dockL (n=1) sets dck[6] and
		/// clears dck[5], dck[7], dck[8] and dck[9]; a second click clears dck[6].
		/// </summary>
		private static void DockOk(int n)
		{
			PictureBox[] pb={dockT,dockL,dockB,dockR,dockC} ;
			if(!dck[5+n])
			{
				pb[n].BackColor=Color.Red;
				dck[5+n]=true;
				DockNull(pb[n]);
			}
			else
			{
				pb[n].BackColor=Color.Gray;
				dck[5+n]=false;
			}
		}
		
		/// <summary>
		/// Resets every dock box except the one given, colour and dck flag together.
		/// </summary>
		private static void DockNull(PictureBox Dcn)
		{
			PictureBox[] pb={dockT,dockL,dockB,dockR,dockC} ;
			for(int i=0;i<5;i++)
				if(pb[i]!=Dcn)
			{
				pb[i].BackColor=Color.Gray;
				dck[5+i]=false;
			}
		}

		/// <summary>
		/// Anchor boxes pass 0 to 3 in the Top, Left, Bottom, Right order of dck[0..3] and fields
		/// 18 to 21.
		/// </summary>
		private static void anchorT_Click(object sender, EventArgs e)
		{
			anchorOk(0);
		}
		private static void anchorL_Click(object sender, EventArgs e)
		{
			anchorOk(1);
		}
		private static void anchorB_Click(object sender, EventArgs e)
		{
			anchorOk(2);
		}
		private static void anchorR_Click(object sender, EventArgs e)
		{
			anchorOk(3);
		}

		/// <summary>
		/// Unlike the dock boxes these are independent, so any combination of sides can be on; red
		/// means on, gray off.
		/// </summary>
		private static void anchorOk(int n)
		{
			PictureBox[] pb={anchorT,anchorL,anchorB,anchorR} ;
			if(!dck[n])
			{
				pb[n].BackColor=Color.Red;
				dck[n]=true;
			}
			else
			{
				pb[n].BackColor=Color.Gray;
				dck[n]=false;
			}
		}

	
		/// <summary>
		/// dck[4] remembers whether the centre box last switched all four on, and the next click
		/// flips all four together whatever their individual state. Example: Top alone on, centre
		/// click turns all four on; clicking again turns all four off.
		/// </summary>
		private static void anchorC_Click(object sender, EventArgs e)
		{
			if(!dck[4])
			{
				anchorT.BackColor=Color.Red;
				anchorB.BackColor=Color.Red;
				anchorL.BackColor=Color.Red;
				anchorR.BackColor=Color.Red;
				dck[0]=true;
				dck[1]=true;
				dck[2]=true;
				dck[3]=true;
				dck[4]=true;

			}
			else
			{
				anchorT.BackColor=Color.Gray;
				anchorB.BackColor=Color.Gray;
				anchorL.BackColor=Color.Gray;
				anchorR.BackColor=Color.Gray;
				dck[0]=false;
				dck[1]=false;
				dck[2]=false;
				dck[3]=false;
				dck[4]=false;
			}
		}
	
	
	
		/// <summary>
		/// Adds one saved file to the project; an empty FileName ends the handler without changes.
		/// </summary>
		static void bselect_Click(object sender, EventArgs e)
		{
			OpenFileDialog dlg=new OpenFileDialog();
			dlg.Filter="*.txt|*.txt";
			dlg.ShowDialog();
			if(dlg.FileName=="")
				return ;
			string s= dlg.FileName;
			string[] sp;
			string sc;
			// Only the part after the last backslash is shown in the list.
			sp=s.Split('\\');
			sc=sp[sp.Length-1];
			listbox1.Items.Add(sc);
			listbox1.SelectedIndex=listbox1.Items.Count-1;
			// The full path goes into tabform at the new row's index, keeping both aligned.
			tabform[listbox1.SelectedIndex]=s;
		}


		/// <summary>
		/// Removes the selected row and shifts the later paths in tabform down by one, so row i
		/// still matches tabform[i]; with rows a, b, c, deleting b moves c's path from slot 2 to
		/// slot 1.
		/// </summary>
		static void bdelete_Click(object sender, EventArgs e)
		{
			int n;
			if(listbox1.Items.Count>0 && listbox1.SelectedIndex>=0)
			{
				n=listbox1.SelectedIndex;
				listbox1.Items.RemoveAt(n);
				for(int i=n;i<listbox1.Items.Count;i++)
					tabform[i]=tabform[i+1];	
			}
		}

		/// <summary>
		/// Resets the code buffers and header once, then loads each project file in list order into
		/// the shared tables and generates it into the same buffers, so the output is one Test
		/// class holding every form's fields, handlers and setup. Only the first file's form is
		/// shown by the generated ShowDialog.
		/// </summary>
		static void bbuild_Click(object sender, EventArgs e)
		{
            if (listbox1.Items.Count==0)
			{
				MessageBox.Show("You must Select forms before build !","Warning !");
			}
			else
            {
				string frmmain="";
                dec="" ;
                fonc="" ;
                fmain="" ;
                ajout="" ;
				dec = "using System;"  + newLine;
				dec += "using System.Windows.Forms;" + newLine ;
				dec += "using System.Windows.Controls;" + newLine ;
				dec += newLine ;
				dec += "namespace TestNS" + newLine ;
				dec += "{" + newLine;
				dec += "class Test"+ newLine;
				dec += "{" + newLine ;
				dec += newLine ;
				fmain = newLine + "static void Main()" + newLine;
				fmain += "{" + newLine ;
				fonc = "";
				ajout = "" ;
				// Each screen is loaded into the shared stctrl and menu tables and then generated
				// from there; the editor's own tables are put back afterwards.
				string[] keepctrl=(string[])stctrl.Clone();
				string[] keepmenu=(string[])tabmenu.Clone();
				string[] keepitem=(string[])tabmenuItem.Clone();
				// loadfile replaces stctrl, tabmenu and tabmenuItem with the file's contents, so
				// everything generated in this pass reads that file.
				for(int nj=0;nj<listbox1.Items.Count;nj++)
				{
					loadfile(nj);
					// The form name comes from field 1 of record 0; the first file's form becomes
					// the one the generated Main shows.
					if (nj==0)
					{
					string[] s1;
					s1=stctrl[0].Split('^');
					frmmain=s1[1] ;
					}
					string[] form=stctrl[0].Split('^');
					string frm=form[1] ;
					// Menu code and the Menu assignment are emitted only for files whose top-level
					// menu list is non-empty.
					if (tabmenu[0] != "")
					{
						codemenuform(frm);
						ajout=ajout + frm + ".Menu=" + frm + "menu;" + newLine ;
					}
					if (chvga.Checked) codecontrolsform(true);
					else codecontrolsform(false);
				}
				stctrl=keepctrl;
				tabmenu=keepmenu;
				tabmenuItem=keepitem;
				
				// Closing braces end Main, class Test and the namespace, in that order.
				editor.Text = dec + fonc + fmain + ajout + frmmain + ".ShowDialog();" + newLine + "}"+ newLine+ "}" + newLine + "}" ;
				form1.ShowDialog();
			}
		}

		/// <summary>
		/// Fills stctrl, tabmenu and tabmenuItem from the saved file at tabform[pr] without
		/// touching the editor's lists. Lines before the Menu marker are records in order, lines
		/// after it go into tabmenu, lines after the MenuItem marker into tabmenuItem; marker lines
		/// are not stored. Since the save writes every slot, including blank ones, the k-th line
		/// after each marker lands back in slot k.
		/// </summary>
		static void loadfile(int pr)
        {
			int acces= 0 ;
			int im = 0 ;
			int ii = 0 ;
			string a;
			// Clearing first keeps a shorter file from inheriting entries of the previously loaded
			// one.
			for(int i=0;i<Maxtab;i++)
				stctrl[i]="";
			for(int i=0;i<MaxMenu;i++)
				tabmenu[i]="";
			for(int i=0;i<MaxItem*MaxMenu;i++)
				tabmenuItem[i]="";
			StreamReader objReader = File.OpenText(tabform[pr]) ;
			int jj=0 ;
			while ((a = objReader.ReadLine()) != null)
            {
				// Once a marker is seen, acces never returns to 0, so every later line belongs to
				// a menu table.
				if (a == "//*****Menu*****")
                {
					acces= 1 ;
                }
				if (a == "//*****MenuItem*****")
                {
					acces= 2 ;
                }
				if (acces == 0)
                {
					stctrl[jj] = a ;
					jj++;
                }
				else
                {
					if (acces == 1 && a != "//*****Menu*****")
                    {
                        tabmenu[im] = a;
                        im++;
                    }
                    if (acces == 2 && a != "//*****MenuItem*****")
                    {
                        tabmenuItem[ii] = a;
                        ii++;
                    }
                }
            }
			objReader.Close();
        }
		

		
		static void bvga_Click(object sender, EventArgs e)
		{
		}
		
		/// <summary>
		/// When checked, the record selected in cAjout must be a Panel; its name becomes FixPanel,
		/// is shown on the checkbox, and is stored as parent by later writes. Any other type is
		/// refused with a warning and the box is unchecked. Unchecking clears FixPanel.
		/// </summary>
		static void Panelchecked_Click(object sender, EventArgs e)
		{
			string s;
			string[] ss;
			if (Panelchecked.Checked)
			{
				s=stctrl[cAjout.SelectedIndex];
				ss=s.Split('^');
				if (ss[0]=="Panel")
				{
					FixPanel=ss[1] ;
					Panelchecked.Text=FixPanel ;
					Panelchecked.BackColor=Color.Yellow ;
					// The tab page choice returns to the blank entry when a fixed panel is chosen.
					if (cList.Items.Count>0)
					{
						cList.SelectedIndex=0 ;
						cList.BackColor=Color.White ;
					}
				}
				else
				{
					MessageBox.Show("You must selected a control Panel in the constructor Form !","Warning !") ;
					Panelchecked.Checked=false ;
					Panelchecked.Text="Fixed Panel" ;
				}
			}
			else
			{
				Panelchecked.Text="Fixed Panel" ;
				FixPanel="" ;
				Panelchecked.Checked=false ;
				Panelchecked.BackColor=Color.White ;
			}
			
		}
        
		/// <summary>
		/// Overwrites the selected record with the current fields. The record's type must equal
		/// lChoix.Text, which holds only after Edit loaded that record; a changed name must be
		/// confirmed; the list entry is replaced, then the same font rule as Add applies before
		/// writeform(true).
		/// </summary>
		static void bModify_Click(object sender, EventArgs e)
		{
			int n;
			bool bl= true ;
			DialogResult rs ;
			if (cAjout.SelectedIndex < 0) return ;
			string s = stctrl[cAjout.SelectedIndex];
			string[] cc = s.Split('^');
			// Edit copies field 0 into lChoix, so a mismatch means the fields on screen belong to
			// another control.
			if (cc[0] != lChoix.Text)
            {
				MessageBox.Show("You must Edit the " + cc[1] + " control before modify them","Warning !");
            }
			else
            {
				// The Yes/No answer is compared through the DialogResult name.
				if (cc[1] != tName.Text)
                {
					rs = MessageBox.Show("Do you want to rename the control " + cc[1] + " ?" ,"Warning...",MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk ,MessageBoxDefaultButton.Button2);
					if (rs.ToString() == "No") return  ;
                }
				if(cAjout.SelectedIndex >=0)
                {
					n = cAjout.SelectedIndex ;
					cAjout.Items.RemoveAt(n) ;
					cAjout.Items.Insert(n, tName.Text) ;
					cAjout.SelectedIndex=n ;
					// Choosing any of font family, a style button or a height requires both family
					// and height, because preview and code generation build the font from fields 9
					// and 11 together.
					if (cFont.SelectedIndex >0 || testcasse() || cFontHeight.SelectedIndex>0)
                    {
						if (cFont.SelectedIndex >0 && cFontHeight.SelectedIndex>0)
                        {
							writeform(bl) ;
                        }
						else
							MessageBox.Show("You must selected FontName +  FontHeight !","Warning !");
                    }
					else
                    {
							writeform(bl) ;
                    }
                }
            }
        }
			
        /// <summary>
        /// After confirmation, removes the selected row and shifts stctrl and ctrlname left from
        /// that index so they stay aligned with cAjout; the editor fields are then cleared even
        /// when nothing was selected.
        /// </summary>
        static void bTrash_Click(object sender, EventArgs e)
        {
            int n ;
            DialogResult rs;

            if(cAjout.SelectedIndex >=0)
            {   
                rs= MessageBox.Show("Do you want to delete the control " + cAjout.Text + " ?" ,"Warning...",MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk ,MessageBoxDefaultButton.Button2);
                if (rs.ToString() == "No") return ;

				// Blanking the slot before the shift matters only for the last slot, whose content
				// is otherwise copied left.
				n=cAjout.SelectedIndex;
				cAjout.Items.RemoveAt(n);
				stctrl[n]="";
				ctrlname[n]="" ;
                if (n != Maxtab)
				    for (int i=n;i<Maxtab-1;i++)
					{
						stctrl[i]=stctrl[i+1] ;
						ctrlname[i]=ctrlname[i+1] ;
					}

                // Selection moves to the row above; removing row 0 leaves SelectedIndex at -1, so
                // nothing is selected.
                if (n > -1) cAjout.SelectedIndex=n-1 ;
            }
            clearform();

        }
        
		/// <summary>
		/// Checks capacity and duplicate names only when a row is selected, then applies the font
		/// rule and calls writeform with bk, which is always false by then, so the record is
		/// appended or inserted.
		/// </summary>
		static void bAjout_Click(object sender, EventArgs e)
        {
            bool bk = false ;
            int n=0;
            if (cAjout.SelectedIndex >= 0)
			{
                // Example: with 30 names listed the check fires and nothing is written.
                if (cAjout.Items.Count == Maxtab-1)
                {
                    n=Maxtab-1;
                    MessageBox.Show(n.ToString() + " controls max in Controls Editor","Warning !");
                    return;
                }
                    
                string c=tName.Text;
                // Compares the new name with every listed name; any match stops the add.
                for(int i=0;i<cAjout.Items.Count;i++)
					if (c == ctrlname[i])
                    {
						bk=true ;
                    }
				if (bk)
                {
					MessageBox.Show(cAjout.Text + " : an other control as the same name","Warning !");
					return;
                }
            }
            // Same rule as Modify: a font setting needs both a family and a height.
            if (cFont.SelectedIndex >0 || testcasse() || cFontHeight.SelectedIndex>0)
            {
                if (cFont.SelectedIndex >0 && cFontHeight.SelectedIndex>0)
                {
					writeform(bk);

                }
				    else
						MessageBox.Show("You must selected FontName + FontHeight !","Warning !");
            }
			else
				writeform(bk);
			
			
		}
		
		static void bgras_Click(object sender, EventArgs e)
		{
			casse(0);
		}

		/// <summary>
		/// Buttons 0, 1 and 2 (bold, italic, underline) map to dck[11], dck[12] and dck[13]; violet
		/// means on, light gray off.
		/// </summary>
		static void casse(int n)
		{
			Button[] bt={bgras,bitalique,bsurline} ;
			if(dck[n+11]==false)
			{
				bt[n].BackColor=Color.Violet;
				dck[n+11]=true;
			}
			else
			{
				bt[n].BackColor=Color.LightGray;
				dck[n+11]=false;
			}
		}

		/// <summary>
		/// True when any of the three style buttons is on; writeform then stores a style code
		/// instead of "0".
		/// </summary>
		static bool testcasse()
        {
			bool ra,rx;
			rx=(dck[11] || dck[12] || dck[13]) ;
			if (rx) ra=true ;
			else ra=false ;
			return ra ;
        }
		static void bitalique_Click(object sender, EventArgs e)
		{
			casse(1);
		}

		static void bsurline_Click(object sender, EventArgs e)
		{
			casse(2);
		}

		/// <summary>
		/// Wcassecode overwrites dck[11..13] while decoding stored styles in preview and code
		/// generation; memodck and restauredck save and restore the editor's own button state
		/// around that.
		/// </summary>
		static void memodck()
		{
			for(int j=11;j<14;j++) memdck[j]=dck[j] ;
		}
		static void restauredck()
        {
			for(int j=11;j<14;j++) dck[j]=memdck[j] ;
        }
		/// <summary>
		/// Accepts exactly two comma-separated integers: "10,20" passes, while "10", "10,a" and
		/// "1,2,3" fail.
		/// </summary>
		static bool TestNum(string ch)
        {
			bool bk=true ;
			string[] sp=ch.Split(',');
			if (sp.Length!=2)
				return false;
			else
            {
                try
                {
                    int.Parse(sp[0]);
                }
                catch
                {
                    bk = false;
                }

                try
                {
                    int.Parse(sp[1]);
                }
                catch
                {
                    bk = false;
                }
                return bk;
            }
		}

		/// <summary>
		/// Builds a record from the editor fields and either overwrites the selected row (o true)
		/// or appends or inserts a new one. Location and size are validated only for controls,
		/// never for the form record.
		/// </summary>
		static void writeform(bool o)
		{
            DialogResult Rs ;
			int cn=0;
			string tp="";
			if (lChoix.Text != "Form")
			{
				if (!TestNum(tLoc.Text))
                {
					// A missing or invalid location is accepted only when a dock box is on, since
					// docking places the control.
					if (!(dck[5] || dck[6] || dck[7] || dck[8] || dck[9]))
                    {
						MessageBox.Show("You must entry two numbers at Location X,Y","Warning !");
						return ;
                    }
                }
                // Size may stay empty, but when given it must be two numbers.
                if (tSize.Text != "")
                {
                    if (!TestNum(tSize.Text))
                    {
                        MessageBox.Show("You must entry two numbers at Location W,H", "Warning !");
                        return;
                    }
               }
			}
           
            tp=tName.Text + "^" + tId.Text  +"^" +tLoc.Text+"^"+tSize.Text+"^"+tText.Text ;
			tp = tp + "^" + cTextAlign.SelectedIndex.ToString();
			tp += "^" + cFcolor.SelectedIndex.ToString() + "^" + cBcolor.SelectedIndex.ToString();
			tp += "^" + cFont.SelectedIndex.ToString() ;
			// The style code from Rcasse replaces "0" when any style button is on.
			if (testcasse())
				tp += "^" + Rcasse() ;
			else
                tp += "^0";
			tp += "^" + cFontHeight.SelectedIndex.ToString();
			tp += "^" + cScroll.SelectedIndex.ToString();
            tp +=testchk(Opchecked) ;
            tp +=testchk(Opmulti);
            tp +=testchk(Opwrap);
            tp +=testchk(chvisible);
            tp +=testchk(chenabled);
			// dck[0..3] become fields 18 to 21; dck[4] is not stored.
			for(int iu=0;iu<4;iu++)
            {
				if (dck[iu])
					tp += "^1";
				else
					tp += "^0";
			}
			// dck[5..9] become fields 22 to 26.
			for(int iu=5;iu<10;iu++)
            {
				if (dck[iu])
					tp += "^1";
				else
					tp += "^0";
			}
			// The fixed panel's own record gets an empty parent field, so a panel is never
			// recorded as its own parent.
			if (lChoix.Text == "Panel" && tName.Text == FixPanel)
                tp += "^";
            else
				tp += "^" + FixPanel ;
			// A TabControl's comma-separated text defines its pages, so cList is rebuilt with the
			// blank entry plus the underscored page names; only the TabControl written last is
			// offered, and the TabControl itself gets no parent page.
			if (lChoix.Text == "TabControl")
            {
                string would = tText.Text ;
				if (would != "")
				{
					cList.Items.Clear();
					cList.Items.Add(" ") ;
					string[] sewould=would.Split(',');
					if (sewould.Length>0)
                    {
						for (int i=0;i<sewould.Length;i++)
							cList.Items.Add(ReplaceEsp(sewould[i])) ;
                    }
                }
				tp += "^" ;
            }
			else
            {
				// Other types store the selected page name, which is already underscored; the
				// blank entry leaves field 28 empty.
				if (cList.SelectedIndex>0)
                {
					tp += "^" + cList.Text ;
                }
				else
                {
					tp += "^" ;
                }

			}
			tp = tp + "^" + cEven.SelectedIndex.ToString();
			
			// In-place overwrite at the selected row, used by Modify.
			if (o)
            {
				cn = cAjout.SelectedIndex;
				ctrlname[cn] = tName.Text;
				stctrl[cAjout.SelectedIndex]=lChoix.Text + "^" + tp;
            }
			else
			{
				// When the selection is not the last row the user chooses between inserting after
				// it and appending.
				if (cAjout.SelectedIndex < cAjout.Items.Count-1)
                {
					Rs = MessageBox.Show("Do you want to insert the control after " + cAjout.Text + " ?","Warning !", MessageBoxButtons.YesNo, MessageBoxIcon.Question ,MessageBoxDefaultButton.Button2);
					if (Rs.ToString() == "Yes")
                    {
						cn = cAjout.SelectedIndex+1;
						cAjout.Items.Insert(cn, tName.Text) ;
						// Moves each entry from the second-to-last slot down to cn one place
						// right, dropping the last slot, then writes the new record at cn.
						// Example: cn=2 moves 2 to 3, 3 to 4, and so on.
						for(int iu=stctrl.Length-2;iu>cn-1;iu--)
                        {
							stctrl[iu+1]=stctrl[iu];
							ctrlname[iu+1]=ctrlname[iu];
						}
						ctrlname[cn]=tName.Text ;
						cAjout.SelectedIndex=cn;
						stctrl[cn]=lChoix.Text + "^" + tp;
                    }
					else
                    {
						// No appends at the end and selects the new row.
						if (Rs.ToString() == "No")
                        {
							cAjout.Items.Add(tName.Text) ;
							cn = cAjout.Items.Count-1;
							cAjout.SelectedIndex = cn ;
							ctrlname[cn] = tName.Text;
							stctrl[cn]=lChoix.Text + "^" + tp;
                        }
                    }
                }
				else
                {
					// With the last row selected, or an empty list, the record is appended.
					cAjout.Items.Add(tName.Text) ;
					cn = cAjout.Items.Count - 1;
					cAjout.SelectedIndex = cn;
					ctrlname[cn] = tName.Text;
					stctrl[cn]=lChoix.Text + "^" + tp;
                }
            }
			
		}
        
		/// <summary>
		/// Returns the flag with its leading separator, "^1" or "^0", ready to append to a record.
		/// </summary>
		static string testchk(CheckBox chk)
        {
			string tp="";
			if (chk.Checked)
                tp="^1";
			else
                tp="^0";
			return tp ;
        }
		
		/// <summary>
		/// Reverse of writeform: splits the selected record and loads each field into its editor
		/// control; index fields go through int.Parse, so the record must carry all 30 fields.
		/// Anchors and docks are restored through ctrlColor, which sets both colours and dck flags,
		/// and styles through Wcasse.
		/// </summary>
		static void bEdit_Click(object sender, EventArgs e)
		{ 
			string[] sp;
			int ix;
			int ib;
			int n=cAjout.SelectedIndex;
			if (n < 0) return ;
            string contr = stctrl[n];
			
			sp = contr.Split('^');

			lChoix.Text=sp[0];
			tName.Text=sp[1];
			tId.Text=sp[2];
			tLoc.Text=sp[3];
			tSize.Text=sp[4];
			tText.Text=sp[5];
			cTextAlign.SelectedIndex=int.Parse(sp[6]);
			cFcolor.SelectedIndex=int.Parse(sp[7]);
			cBcolor.SelectedIndex=int.Parse(sp[8]);
			cFont.SelectedIndex=int.Parse(sp[9]);
			ix = int.Parse(sp[10]);
			Wcasse(ix);
			cFontHeight.SelectedIndex=int.Parse(sp[11]);
			cScroll.SelectedIndex=int.Parse(sp[12]);
			ctrlChecked(Opchecked, sp[13]);
			ctrlChecked(Opmulti, sp[14]);
			ctrlChecked(Opwrap, sp[15]);
            ctrlChecked(chvisible, sp[16]);
            ctrlChecked(chenabled, sp[17]);
			// The dck index passed with each box matches the order writeform reads back: 0 to 3
			// anchors, 5 to 9 docks.
			ctrlColor(anchorT,sp[18],0);
			ctrlColor(anchorL,sp[19],1);
			ctrlColor(anchorB,sp[20],2);		
			ctrlColor(anchorR,sp[21],3);
			ctrlColor(dockT,sp[22],5);
			ctrlColor(dockL,sp[23],6);
			ctrlColor(dockB,sp[24],7);
			ctrlColor(dockR,sp[25],8);
			ctrlColor(dockC,sp[26],9);
            // A stored parent panel turns fixed-panel mode back on with that panel, so later
            // writes also go into it.
            if (sp[27] != "")
            {
                Panelchecked.Checked=true ;
                Panelchecked.Text=sp[27] ;
                Panelchecked.BackColor=Color.Yellow ;
                FixPanel=sp[27] ;
                cList.BackColor=Color.White ;
                if (cList.Items.Count>0)
					cList.SelectedIndex=0 ;
				}
			else
            {
				FixPanel="" ;
				Panelchecked.Checked=false ;
				Panelchecked.Text="Fixed Panel" ;
                Panelchecked.BackColor=Color.White ;
            }
			// For a TabControl the page list is rebuilt from its own text; for other types the
			// stored page name is looked up in cList.
			if (sp[0] == "TabControl")
            {
				if(sp[5] != "")
                {
					cList.Items.Clear();
					cList.Items.Add(" ") ;
					contr = sp[5] ;
					string[] ss = contr.Split(',');
					if (ss.Length > 0)
					{
						for (int i=0 ;i< ss.Length ;i++)
						cList.Items.Add(ReplaceEsp(ss[i])) ;
					}
                }
            }	
			else
            {
				// Each row is selected in turn because the comparison reads cList.Text; an unknown
				// name falls back to index 0, the blank entry.
				if (sp[28] !="")
                {
					ib=0;
					for(int i=0;i< cList.Items.Count;i++)
                    {
						cList.SelectedIndex=i ;
						if (cList.Text == sp[28])
                        {
							ib=i ;
                        }
                    }
					cList.SelectedIndex=ib ;
					cList.BackColor = Color.LightBlue ;
                }
            }
			// Field 29 restores the event choice.
			cEven.SelectedIndex=int.Parse(sp[29]);
		}

		/// <summary>
		/// Decodes the style code made by Rcasse into button colours and dck[11..13]: 1 bold, 3
		/// italic, 5 underline, 4 bold and italic, 6 bold and underline, 8 italic and underline, 9
		/// all three. Since 1, 3 and 5 give distinct sums, each code names one set; 0 leaves all
		/// off.
		/// </summary>
		static void Wcasse(int a)
        {
			bitalique.BackColor=Color.LightGray;
			bsurline.BackColor=Color.LightGray;
			bgras.BackColor=Color.LightGray;
			dck[11]=false;
			dck[12]=false;
			dck[13]=false;
			switch(a)
			{
				case 1:
					bgras.BackColor=Color.Violet;
					dck[11]=true;
					break;
				case 3:
					bitalique.BackColor=Color.Violet;
					dck[12]=true;
					break;
				case 5:
					bsurline.BackColor=Color.Violet;
					dck[13]=true;
					break;
				case 4:
					bgras.BackColor=Color.Violet;
					bitalique.BackColor=Color.Violet;
					dck[11]=true;
					dck[12]=true;
					break;
				case 6:
					bgras.BackColor=Color.Violet;
					bsurline.BackColor=Color.Violet;
					dck[11]=true;
					dck[13]=true;
					break;
				case 8:
					bitalique.BackColor=Color.Violet;
					bsurline.BackColor=Color.Violet;
					dck[12]=true;
					dck[13]=true;
					break;
				case 9:
					bitalique.BackColor=Color.Violet;
					bsurline.BackColor=Color.Violet;
					bgras.BackColor=Color.Violet;
					dck[11]=true;
					dck[12]=true;
					dck[13]=true;
					break;			
			}
		}

		/// <summary>
		/// Same decoding as Wcasse, but only into dck, without touching the buttons; used while
		/// preview and code generation read stored records.
		/// </summary>
		static void Wcassecode(int a)
		{
			dck[11]=false;
			dck[12]=false;
			dck[13]=false;
			switch(a)
			{
				case 1:
					dck[11]=true;
					break;
				case 3:
				{
					dck[12]=true;
					break;
				}		
				case 5:
				{
					dck[13]=true;
					break;
				}		
				case 4:
				{
					dck[11]=true;
					dck[12]=true;
					break;
				}		
				case 6:
				{
					dck[11]=true;
					dck[13]=true;
					break;
				}		
				case 8:
				{
					dck[12]=true;
					dck[13]=true;
					break;			}		
				case 9:
				{
					dck[11]=true;
					dck[12]=true;
					dck[13]=true;
					break;			}		
			}

		}

		/// <summary>
		/// Sums the weights of the active styles; for example bold plus underline gives 1+5 = 6,
		/// italic plus underline 3+5 = 8.
		/// </summary>
		static string Rcasse()
		{
			int n=0;
			if (dck[11]) n=1;
			if (dck[12]) n=n+3;
			if (dck[13]) n=n+5;
			return n.ToString() ;
		}

		/// <summary>
		/// "1" checks the box; any other value, including "0", unchecks it.
		/// </summary>
		static void ctrlChecked(CheckBox nme,string fl)
        {
			if (fl == "1")
				nme.Checked =true ;
			else
				nme.Checked =false ;
        }
		/// <summary>
		/// Sets both the box colour and dck[bl]; bl must be the box's own dck index.
		/// </summary>
		static void ctrlColor(PictureBox nme,string fl,int bl)
        {
				if (fl == "1")
                {
					nme.BackColor=Color.Red;
					dck[bl]=true;
				}
				else
                {
					nme.BackColor=Color.Gray;
					dck[bl]=false;
				}
        }

		
		
		
		static void menu_About(object sender, EventArgs e)
		{
			MessageBox.Show("Control Editor v3.3 QVGA\n is write by Alex Martin for\n         C# IDE Mobile.\n          March 2008.");
		}
		
		/// <summary>
		/// Only selects all text in the code editor.
		/// </summary>
		static void menu_Copy(object sender, EventArgs e)
		{
			editor.SelectAll();
		}
		
		/// <summary>
		/// Fills form2 from the current menu tables and opens it modally; an empty top-level list
		/// still yields one blank cMenu entry, because splitting "" gives one empty part.
		/// </summary>
		static void menu_Click(object sender, EventArgs e)
		{
			tMenu1.Text=tabmenu[0];
			insertcMenu(tabmenu[0]);
			form2.ShowDialog();
		}
		
		static void menu_Clear(object sender, EventArgs e)
		{
			clearform();
		}
		static void menu_Project(object sender, EventArgs e)
		{
			form4.ShowDialog();
		
		}

		/// <summary>
		/// Resets every editor field and toggle to its default and clears all of dck; the records,
		/// FixPanel and the fixed-panel checkbox are left as they are.
		/// </summary>
		static void clearform()
		{
			lChoix.Text = "";
            cEven.SelectedIndex = 0;
            cChoix.SelectedIndex = 0;
			tName.Text = "";
			tId.Text = "";
			tLoc.Text = "";
			tSize.Text = "";
			tText.Text = "";
			cTextAlign.SelectedIndex = 0;
			cFcolor.SelectedIndex = 0;
			cBcolor.SelectedIndex = 0;
			cFont.SelectedIndex = 0;
			bgras.BackColor=Color.LightGray;
			bitalique.BackColor=Color.LightGray;
			bsurline.BackColor=Color.LightGray;
			cFontHeight.SelectedIndex = 0;
			cScroll.SelectedIndex = 0;
			// The tab page choice goes back to the blank entry.
			if (cList.Items.Count>0)
			{
				cList.SelectedIndex=0 ;
				cList.BackColor=Color.LightBlue ;
			}
			Opchecked.Checked=false ;
			Opmulti.Checked=false ;
			Opwrap.Checked=false ;
		    chvisible.Checked=false ;
		    chenabled.Checked=false ;
			
			dockT.BackColor=Color.Gray;
			dockB.BackColor=Color.Gray;
			dockR.BackColor=Color.Gray;
			dockL.BackColor=Color.Gray;
			dockC.BackColor=Color.Gray;
			anchorT.BackColor=Color.Gray;
			anchorB.BackColor=Color.Gray;
			anchorR.BackColor=Color.Gray;
			anchorL.BackColor=Color.Gray;
			anchorC.BackColor=Color.Gray;
			
			for(int i=0;i<15;i++)
				dck[i]=false ;
		}

		
		
		static void menu_Ok(object sender, EventArgs e)
		{
			form2.Close();

		}

		/// <summary>
		/// Replaces the current design with a saved file: initcode wipes everything first, then
		/// lines are parsed as in loadfile, while ctrlname, cAjout and the per-type counters are
		/// filled as well. Afterwards the first row is selected and cList is rebuilt from every
		/// TabControl record.
		/// </summary>
		static void menu_Load(object sender, EventArgs e)
		{
			OpenFileDialog dlg=new OpenFileDialog();
			string a;
			int acces = 0 ;
			int im = 0 ;
			int ii = 0 ;
			dlg.Filter="*.txt|*.txt";
			dlg.ShowDialog();
			if(dlg.FileName == "")
				return;
			initcode();
			StreamReader objReader = File.OpenText(dlg.FileName) ;
			int jj=0 ;
			try
			{
			while ((a = objReader.ReadLine()) != null)
            {
				if (a == "//*****Menu*****")
                {
					acces= 1 ;
                }
				if (a == "//*****MenuItem*****")
                {
					acces= 2 ;
                }
				if (acces == 0)
                {
					stctrl[jj] = a;
					string[] s = a.Split('^');
					// Field 1 is the name shown in cAjout.
					ctrlname[jj] = s[1];
					cAjout.Items.Add(s[1]);
					// Counting each loaded type makes New continue numbering: a file with two
					// Buttons makes the next New propose "button3".
					for(int p=0 ;p<MaxCtrl;p++)
						if (s[0] == Contrl[p]) ctcontrole[p]= ctcontrole[p] + 1 ;
					jj++;
                }
				else
                {
                    if (acces == 1 && a != "//*****Menu*****")
                    {
                        tabmenu[im] = a;
                        im++;
                    }
                    if (acces == 2 && a != "//*****MenuItem*****")
                    {
                        tabmenuItem[ii] = a;
                        ii++;
                    }
                }
            }
			}
			finally
			{
            // The finally block closes the reader even when parsing a line throws.
            objReader.Close();
			}
			cAjout.SelectedIndex = 0 ;
			// Every slot is scanned, blank ones included; each TabControl adds a blank entry
			// followed by its underscored page names, so several TabControls accumulate in cList.
			for(int i=0 ;i< stctrl.Length ;i++)
            {
				string[] s = stctrl[i].Split('^');
				if (s[0] == "TabControl")
                {
					cList.Items.Add(" ");
					string tx = s[5];
					string[] it = tx.Split(',');
					for(int pj=0 ;pj<it.Length ;pj++)
                    {
						cList.Items.Add(ReplaceEsp(it[pj])) ;
                    }
                }
            }
        }
		
		
		
		
		 
		/// <summary>
		/// Writes the records up to the first empty slot, then each marker followed by every slot
		/// of tabmenu (10 lines) and tabmenuItem (200 lines), blank ones included, so slot
		/// positions survive a reload.
		/// </summary>
		static void menu_Save(object sender, EventArgs e)
		{
			SaveFileDialog dlg=new SaveFileDialog();
			dlg.Filter="*.txt|*.txt";
			dlg.ShowDialog();
			if(dlg.FileName == "")
				return;
			StreamWriter objWriter = File.CreateText(dlg.FileName);
			// Saving stops at the first empty slot; bTrash's left shift keeps the records
			// contiguous.
			for(int w=0;stctrl[w] != "";w++)
				objWriter.WriteLine(stctrl[w]);
			// tabmenu always has 10 slots, so both menu sections are always written.
			if (tabmenu.Length>0)
            {
				objWriter.WriteLine("//*****Menu*****");
				for(int w=0 ;w< tabmenu.Length;w++)
					objWriter.WriteLine(tabmenu[w]);
				objWriter.WriteLine("//*****MenuItem*****");
				for(int w=0 ;w< tabmenuItem.Length;w++)
					objWriter.WriteLine(tabmenuItem[w]);
            }
			objWriter.Close();
		}
		
		static void menu_Init(object sender, EventArgs e)
		{
			initcode();
		}

		/// <summary>
		/// Clears the records, names, counters, menu tables and dck, empties the editor's lists and
		/// menu inputs, and resets the fields through clearform.
		/// </summary>
		static void initcode()
        {
			for(int i=0;i<Maxtab;i++)
            {
				stctrl[i]="";
				ctrlname[i]="";
            }
			for(int i=0;i<MaxCtrl;i++)
			   ctcontrole[i]=0 ;
			for(int i=0;i<MaxMenu;i++)
				tabmenu[i]="";
			for(int i=0;i<MaxItem*MaxMenu;i++)
				tabmenuItem[i]="";
			for(int i=0;i<15;i++)
				dck[i]=false ;
			cAjout.Items.Clear() ;
			cList.Items.Clear() ;
			cList.BackColor=Color.White;
			clearform();
			tMenu1.Text="";
			tMenu2.Text="";
			tMenu3.Text="";
			cMenu.Items.Clear();
			cMenu2.Items.Clear();
		}
		
		/// <summary>
		/// Builds a throwaway form from the records and shows it. Lctrl maps names to created
		/// controls, including tab pages under their underscored names and panels created early as
		/// parents; Lmenu maps concatenated menu paths to items; Lcolumn keys column headers by
		/// their text.
		/// </summary>
		static void menu_Visu(object sender, EventArgs e)
		{
			Dictionary <string, Control> Lctrl = new Dictionary<string, Control> ();
			Dictionary <string, MenuItem> Lmenu = new Dictionary<string, MenuItem>();
			Dictionary <string, ColumnHeader> Lcolumn = new Dictionary<string, ColumnHeader>();
			
			
			FontStyle[] iFont={FontStyle.Regular,FontStyle.Bold,
							   FontStyle.Italic,FontStyle.Underline,FontStyle.Strikeout} ;
			// Same order as tcolor; index 0 maps to white, but fields holding "0" are skipped
			// before any lookup.
			Color[] ccolor ={Color.White,Color.Black,Color.White,Color.Gray,Color.LightGray,Color.Blue,Color.LightBlue,
								Color.Cyan,Color.LightCyan,Color.Green,Color.LightGreen,Color.Red,
								Color.Pink,Color.LightPink,Color.Yellow,Color.LightYellow,
								Color.Brown,Color.Beige,Color.Chocolate,Color.Gold,Color.Indigo,
								Color.Magenta,Color.Maroon,Color.Navy,Color.Olive,Color.Orange,Color.Tomato} ;
			// Ordered like fields 18 to 21 for anchors and, below, fields 22 to 26 for docks.
			AnchorStyles[] danc={AnchorStyles.Top,AnchorStyles.Left,
								 AnchorStyles.Bottom,AnchorStyles.Right} ;
			DockStyle[] dcon={DockStyle.Top,DockStyle.Left,DockStyle.Bottom,
							  DockStyle.Right,DockStyle.Fill} ;
			
			
			// Nothing is shown without a form record in slot 0.
			if (stctrl[0] == "")
            {
				MessageBox.Show("No code to look...","Warning !");
				return ;
            }
			
			string s0 = stctrl[0];
			string s1 = "";
			string[] s0s=s0.Split('^');
			Form f1 = new Form();
			// Only the title (field 5) and back colour (field 8) of the form record reach the
			// preview; its size and location are not applied.
			f1.Text=s0s[5];
			if (s0s[8] != "0")
            {
				int t8= int.Parse(s0s[8]);
				f1.BackColor=ccolor[t8] ;
            }
			Control ac1= null;
			// Saved before the loop because the font branch decodes styles into dck[11..13].
			memodck();
			for(int i=1 ;i<Maxtab;i++)
            {
				if (stctrl[i] != "")
                {
					s0=stctrl[i];
					string[] st=s0.Split('^');
					string ccs=st[0];
					string ctrl=st[1];
					ac1= null;
					// A panel named earlier as a parent already exists as a placeholder; ac1 then
					// stays null and the properties below go to that existing panel.
					if (ccs =="Panel")
                    {
						if (!Lctrl.ContainsKey(ctrl))
                        {
							Panel p1 = new Panel();
							p1.BackColor = Color.LightGray ;
							ac1=p1;
						}
                    }
					if (ccs=="TabControl")
                    {
						TabControl tb1 = new TabControl();
						s1=st[5];
						string[] s2=s1.Split(',');
						if (s2.Length >0)
                        {
							for (int j=0 ;j<s2.Length ; j++)
                            {
								string tx= s2[j] ;
								TabPage t1=new TabPage() ;
								t1.Text = tx ;
								int t8= int.Parse(st[8]);
								if (t8 > 0) t1.BackColor=ccolor[t8] ;
								Lctrl.Add(ReplaceEsp(s2[j]),t1);
								tb1.TabPages.Add(t1) ;
							}
                        }
						ac1=tb1;
					}
					if (ccs=="Label")
                    {
						Label l1 = new Label();
						l1.Text = st[5];
						ac1=l1 ;
                    }
					if (ccs=="Button")
                    {
						Button b1=new Button();
						if (st[5] != "")
                        {
							b1.Text = st[5];
                        }
						ac1=b1;
                    }
					if (ccs == "TextBox")
                    {
						TextBox t1=new TextBox();
						if (st[5] != "")
                        {
							t1.Text = st[5];
                        }
						if (st[12] != "0")
                        {
							int sct = int.Parse(st[12]);
							if (sct ==1)
                            {
								t1.ScrollBars=ScrollBars.Horizontal;
                            }
							if (sct ==2)
                            {
								t1.ScrollBars=ScrollBars.Vertical;
                            }
							if (sct ==3)
                            {
								t1.ScrollBars=ScrollBars.Both;
                            }
							if (st[15] == "0")
                            {
								t1.WordWrap=false;
                            }
                        }
						if (st[14] == "1")
                        {
							t1.Multiline=true;
                        }
						if (st[15] == "1")
                        {
							t1.WordWrap=true;
                        }
						ac1=t1;
                    }
					if (ccs == "ListBox")
                    {
						ListBox l1=new ListBox();
						if (st[5] != "")
                        {
							s0=st[5];
							string[] s2=s0.Split(',');
							// Items are added only when the text contains a comma: "a,b" gives two
							// items, "a" gives none.
							if (s2.Length > 1)
                            {
								for (int j=0; j< s2.Length ; j++)
                                {
									l1.Items.Add(s2[j]);
                                }
								l1.SelectedIndex = 0 ;
                            }
                        }
						ac1=l1 ;
                    }
					// Columns share the width from field 4 equally: size "200,80" with text
					// "Id,Name" gives 100 each; without a size each column is 20 wide.
					if (ccs=="ListView")
                    {
                        ListView l1 = new ListView();
						if (st[5] != "")
						{
							l1.View = View.Details ;
							int width= 0;
							s1 = st[5];
							string[] s2 = s1.Split(',');
							string sw = st[4] ;
							if (sw != "")
                            {
								string[] s3 =sw.Split(',');
								int iw= int.Parse(s3[0]);
								width = iw / s2.Length ;
                            }
							else
                            {
								width=20 ;
                            }
                            
							for (int ii=0; ii < s2.Length ; ii++)
							{
								String sa = s2[ii];
                                Lcolumn[sa]=new ColumnHeader();
								Lcolumn[sa].Text = s2[ii];
								Lcolumn[sa].Width = width;
								l1.Columns.Add(Lcolumn[sa]) ;
							}
						}
						ac1=l1 ;
                    }
					if(ccs == "HScrollBar")
                    {
						HScrollBar b1 = new HScrollBar();
						ac1=b1;
                    }
					if(ccs == "VScrollBar")
                    {
						VScrollBar b1 = new VScrollBar();
						ac1=b1;
                    }
					if(ccs == "ProgressBar")
                    {
						ProgressBar b1 = new ProgressBar();
						ac1=b1;
                    }
					if(ccs == "TrackBar")
                    {
						TrackBar b1 = new TrackBar();
						ac1=b1;
                    }
					if(ccs == "NumericUpDown")
                    {
						NumericUpDown b1 = new NumericUpDown();
						ac1=b1;
                    }
					if(ccs == "MonthCalendar")
                    {
						MonthCalendar b1 = new MonthCalendar();
						ac1=b1;
                    }
					if(ccs == "TreeView")
                    {
						TreeView b1 = new TreeView();
						b1.BackColor=Color.LightGreen ;
						ac1=b1;
                    }
					if(ccs == "Splitter")
                    {
						Splitter b1 = new Splitter();
						b1.BackColor=Color.Red ;
						ac1=b1;
                    }
					if(ccs == "ComboBox")
                    {
                        ComboBox cb1 = new ComboBox();
						if (st[5] != "")
                        {
							s0 = st[5];
							string[] s2=s0.Split(',');
							if (s2.Length > 1)
                            {
								for (int j=0;j<s2.Length;j++)
                                {
									cb1.Items.Add(s2[j]);
                                }
								cb1.SelectedIndex =0 ;
                            }
                        }
						ac1=cb1 ;
                    }
					if(ccs == "CheckBox")
                    {
						CheckBox cb1 = new CheckBox();
						if (st[13] == "1")
                        {
							cb1.Checked = true ;
                        }
						if (st[5] != "")
                        {
							cb1.Text = st[5];
                        }
						ac1=cb1;
                    }
					if(ccs == "RadioButton")
                    {
						RadioButton cb1 = new RadioButton();
						if (st[5] != "")
                        {
							cb1.Text = st[5];
                        }
						if (st[13] == "1")
                        {
							cb1.Checked = true ;
                        }
						ac1=cb1;
                    }
					if(ccs == "PictureBox")
                    {
						PictureBox p1 = new PictureBox();
						p1.BackColor=Color.LightBlue ;
						ac1=p1;
                    }
					// Dictionary.Add throws when two records share a name, and also when a control
					// is named like a registered tab page.
					if(ac1 != null)
                    {
						Lctrl.Add(ctrl,ac1);
                    }
					// Location and size are "x,y" pairs parsed with int.Parse.
					if (st[3] != "")
                    {
						s1=st[3];
						string[] s2=s1.Split(',');
						int xi = int.Parse(s2[0]);
						int yi = int.Parse(s2[1]);
						Lctrl[ctrl].Location = new Point(xi,yi);
                    }
					if (st[4] != "")
                    {
						s1=st[4];
						string[] s2=s1.Split(',');
						int xi = int.Parse(s2[0]);
						int yi = int.Parse(s2[1]);
						Lctrl[ctrl].Size = new Size(xi,yi);
                    }
					// The family comes from field 9, the height from field 11 through tfh, and the
					// style from field 10 decoded into dck[11..13]; code 4, for example, gives
					// Bold | Italic.
					if (st[9] != "0")
                    {
						int sct = int.Parse(st[9]);
						int t10 = int.Parse(st[10]);
						int t11= int.Parse(st[11]);
						bool ba=false ;
						Wcassecode(t10);
						FontStyle nfont=iFont[0] ;
						if (dck[11])
                        {
							nfont = iFont[1] ;
							ba = true ;
                        }
						if (dck[12] && !ba)
                        {
                            nfont = iFont[2];
                            ba = true;
                        }
						else
                        {
							if (dck[12] && ba)
                            {
                                nfont = nfont | iFont[2];
                            }
                        }
						if (dck[13] && !ba)
                        {
							nfont = iFont[3];
                        }
						else
                        {
							if (dck[13] && ba)
                            {
								nfont = nfont | iFont[3];
                            }
                        }
						Lctrl[ctrl].Font =new Font(fnt[sct],float.Parse(tfh[t11]),nfont);
                     }
					if (st[7] != "0")
                    {
						int tc = int.Parse(st[7]);
						Lctrl[ctrl].ForeColor=ccolor[tc];
                    }
					if (st[8] != "0" && st[0] != "TabControl")
                    {
						int t8= int.Parse(st[8]);
						Lctrl[ctrl].BackColor=ccolor[t8];
                    }
					if (st[16] != "0")
                    {
						Lctrl[ctrl].Visible=false ;
                    }
					if (st[17] != "0")
                    {
						Lctrl[ctrl].Enabled=false ;
                    }
					// The set sides are OR-ed in Top, Left, Bottom, Right order; fields 18 and 21
					// set give Top | Right.
					if (st[18]=="1" || st[19]=="1" ||st[20]=="1" ||st[21]=="1")
                    {
						bool banc = false ;
						AnchorStyles nanc = AnchorStyles.None;
						for(int g=18 ;g<22;g++)
                        {
							if (st[g]=="1")
                            {
								if (banc)
									nanc=nanc | danc[g-18];
								else
                                {
									banc=true ;
									nanc=danc[g-18] ;
                                }
                            }
                        }
						Lctrl[ctrl].Anchor=nanc ;
                    }
					// Every set dock flag is applied in Top, Left, Bottom, Right, Fill order, so
					// the last one wins; DockOk leaves at most one set.
					if (st[22]=="1" || st[23]=="1" ||st[24]=="1" ||st[25]=="1" ||st[26]=="1")
                    {
						for(int g=22 ;g<27;g++)
                        {
							if (st[g]=="1")
                            {
								Lctrl[ctrl].Dock=dcon[g-22] ;
                            }
                        }
                    }
					// A control goes into its panel (field 27), its tab page (field 28) or the
					// form itself; when both fields are set, the tab page add runs last.
					if (!(st[27]=="" && st[28]==""))
                    {
						if (st[27] != "")
                        {
							// A panel named before its own record exists gets a gray placeholder
							// that its record later configures.
							if (!Lctrl.ContainsKey(st[27]))
                            {
								Panel p1 = new Panel();
								p1.BackColor = Color.LightGray ;
								Lctrl.Add(st[27],p1);
                            }
							Lctrl[st[27]].Controls.Add(Lctrl[ctrl]);
                        }
						// The tab page must already be registered, i.e. its TabControl record must
						// come earlier in the list.
						if (st[28] != "")
                        {
							if (!Lctrl.ContainsKey(st[28]))
                            {
								MessageBox.Show("The TabControl must be declared just after the Form. Visu screen stop.","Warning") ;
								// dck is restored before leaving early, since the font branch may
								// have changed it.
								restauredck();
								return;
                            }
							Lctrl[st[28]].Controls.Add(Lctrl[ctrl]);
                        }
                    }
					else
						f1.Controls.Add(Lctrl[ctrl]);
                }
            }
			// Top names come from tabmenu[0], submenus of top item j from tabmenu[j+1], and
			// third-level items from tabmenuItem[j*20+k]; Lmenu keys are concatenated names such
			// as "File", "FileSave" and "FileSaveCopy", and a repeated path makes Add throw.
			if (tabmenu[0] != "")
            {
				MainMenu m1 = new MainMenu();
				s1=tabmenu[0];
				string[] s2=s1.Split(',');
				for (int j=0;j<s2.Length;j++)
                {
					MenuItem m2=new MenuItem() ;
					m2.Text = s2[j] ;
					s1=s2[j] ;
					Lmenu.Add(s1,m2);
					m1.MenuItems.Add(Lmenu[s1]);
					if (tabmenu[j + 1] !="")
                    {
						string ss = tabmenu[j + 1];
						string[] s3=ss.Split(',');
						// Second-level items are added from last to first, and the third-level
						// loop below does the same.
						for (int k= s3.Length-1;k >= 0 ;k--)
                        {
							MenuItem m3=new MenuItem();
							string cs =s1+s3[k] ;
							m3.Text = s3[k] ;
							Lmenu.Add(cs,m3);
							Lmenu[s1].MenuItems.Add(Lmenu[cs]);
							string th=tabmenuItem[j*20+k];
							if (th != "")
                            {
								string[] s4=th.Split(',');
								for (int n= s4.Length-1; n >=0	 ; n--)
                                {
									MenuItem m4=new MenuItem();
									th=cs+s4[n];
									m4.Text =s4[n];
									Lmenu.Add(th,m4);
									Lmenu[cs].MenuItems.Add(Lmenu[th]);
                                }
                            }
                        }
                    }
                }
				f1.Menu=m1 ;
            }
			// The editor's style buttons get their state back before the preview opens.
			restauredck();
			f1.ShowDialog();
		}

		/// <summary>
		/// Trims the name and turns inner spaces into underscores, so " Page One " becomes
		/// "Page_One"; used wherever a name becomes a variable or a lookup key.
		/// </summary>
		static string ReplaceEsp(string no)
        {
			string buf="";
			buf = no.Trim() ;
			no = buf.Replace(" ","_") ;
			return no ;
        }
		
		
		/// <summary>
		/// Emits a MainMenu field named frm+"menu" and, in fmain, one MenuItem variable per menu
		/// entry, named by concatenating the underscored names on its path; only leaf items get a
		/// Click wiring and an empty stub in fonc. Example: form "Form1", top "File", sub "Save As"
		/// gives variable FileSave_As and handler Form1menu_FileSave_As.
		/// </summary>
		static void codemenuform(string frm)
		{
			string tx="" ;
			string tp = "";
			string ty = ""  ;
			string ts="";
			string cla ="System.Windows.Forms.MenuItem";
			// Body shared by every generated stub: the standard EventHandler parameters and an
			// empty block.
			string mcl = "(System.Object sender, System.EventArgs e)" + newLine + "{" + newLine + "}";
			string func = ".Click += new System.EventHandler(" + frm + "menu_" ;
			
			if (tabmenu[0] != "")
            {
				dec = dec + "static System.Windows.Forms.MainMenu " + frm + "menu=new System.Windows.Forms.MainMenu();" + newLine ;
				tx = tabmenu[0] ;
				string[] tm=tx.Split(',');
				for (int j=0;j<tm.Length;j++)
                {
					tp = tm[j];
					tx=ReplaceEsp(tp);
					fmain = fmain  + newLine + "//--" + newLine + cla + " " + tx + "=new " + cla + "();" + newLine ;
					fmain = fmain + tx + ".Text=\"" + tm[j] + "\";" + newLine ;
					fmain = fmain + frm + "menu.MenuItems.Add(" + tx + ");" ;
					// A top item without a submenu list is a leaf and gets its own handler.
					if (tabmenu[j+1] == "")
                    {
						fmain = fmain + newLine  + tx + func + tx + ");" ;
						fonc = fonc + newLine + "static void " + frm + "menu_" + tx + mcl ;
                    }
					else
                    {
						ty = tabmenu[j + 1];
						string[] tn=ty.Split(',');
						// Submenus are emitted from last to first, like the preview.
						for (int k=tn.Length-1;k>=0;k--)
                        {
							tp = ReplaceEsp(tn[k]);
							ty=tx + tp ;
							fmain=fmain + newLine + "//--" + newLine + cla + " " + ty + "=new " + cla + "();" + newLine ;
							fmain=fmain + ty + ".Text=\"" + tn[k] + "\";" + newLine ;
							fmain=fmain + tx + ".MenuItems.Add(" + ty + ");" ;
							// Same j*20+k slot that bGo3_Click writes.
							ts=tabmenuItem[j*20+k];
							if (ts=="")
                            {
								fmain = fmain + newLine  + ty + func + ty + ");" ;
								fonc = fonc + newLine + "static void " + frm + "menu_" + ty + mcl ;
                            }
							else
                            {
								string[] te=ts.Split(',');
								for (int m=te.Length-1;m>=0;m--)
                                {
									tp = ReplaceEsp(te[m]);
									ts = ty + tp ;
									ts = ReplaceEsp(ts);
									fmain = fmain + newLine + "//--" + newLine + cla + " " + ts + "=new " + cla + "();" + newLine ;
									fmain = fmain + ts + ".Text=\"" + te[m] + "\";" + newLine ;
									fmain = fmain + ty + ".MenuItems.Add(" + ts + ");"  + newLine ;
									fmain = fmain + ts + func + ts + ");" ;
									fonc = fonc + newLine + "static void " + frm + "menu_" + ts + mcl ;
                                }
                            }
                        }
                    }
                }
            }
		}
		
		/// <summary>
		/// Same as menu_Code except that codecontrolsform doubles every location and size; the menu
		/// code comes first, and the Menu assignment is added to ajout after the controls' parent
		/// links.
		/// </summary>
		static void menu_CodeVGA(object sender, EventArgs e)
		{
			if (stctrl[0] == "")
            {
				MessageBox.Show("No code to read...","Warning !");
				return;
            }

			dec = "using System;"  + newLine;
			dec += "using System.Windows.Forms;" + newLine ;
			dec += "using System.Windows.Controls;" + newLine ;
			dec += newLine ;
			dec += "namespace TestNS" + newLine ;
			dec += "{" + newLine;
			dec += "class Test"+ newLine;
			dec += "{" + newLine ;
			dec += newLine ;
			fmain = newLine + "static void Main()" + newLine;
			fmain += "{" + newLine ;
			fonc = "";
			ajout = "" ;
					
			string stl = stctrl[0];
			string[] s0 = stl.Split('^');
			string frm = s0[1] ;
			codemenuform(frm);
			codecontrolsform(true);
			if (tabmenu[0] != "")
			{
				ajout=ajout + frm + ".Menu=" + frm + "menu;" + newLine ;
			}
			editor.Text = dec + fonc + fmain + ajout + frm + ".ShowDialog();" + newLine + "}"+ newLine+ "}" + newLine + "}" ;
			form1.ShowDialog();
		}

		/// <summary>
		/// Generates source for the records currently in the editor: resets the buffers, writes the
		/// header, adds menu and control code, and shows the joined text in form1.
		/// </summary>
		static void menu_Code(object sender, EventArgs e)
		{
			if (stctrl[0] == "")
            {
				MessageBox.Show("No code to read...","Warning !");
				return;
            }
			dec = "using System;"  + newLine;
			dec += "using System.Windows.Forms;" + newLine ;
			dec += "using System.Windows.Controls;" + newLine ;
			dec += newLine ;
			dec += "namespace TestNS" + newLine ;
			dec += "{" + newLine;
			dec += "class Test"+ newLine;
			dec += "{" + newLine ;
			dec += newLine ;
			fmain = newLine + "static void Main()" + newLine;
			fmain += "{" + newLine ;
			fonc = "";
			ajout = "" ;
					
			string stl = stctrl[0];
			string[] s0 = stl.Split('^');
			string frm = s0[1] ;
			codemenuform(frm);
			codecontrolsform(false);
			if (tabmenu[0] != "")
			{
				ajout=ajout + frm + ".Menu=" + frm + "menu;" + newLine ;
			}
			editor.Text = dec + fonc + fmain + ajout + frm + ".ShowDialog();" + newLine + "}"+ newLine+ "}" + newLine + "}" ;
			form1.ShowDialog();
		}

		/// <summary>
		/// Walks every slot and, for each record, emits a field declaration into dec, property
		/// assignments into fmain between "//--" lines, and its parent link into ajout. With VGA
		/// set, location and size pairs are doubled by multcoord.
		/// </summary>
		static void codecontrolsform(bool VGA)
		{
			string tx = "";
			string evn = "";
			string sizec = "";
			string mcl = "(System.Object sender, System.EventArgs e)" + newLine + "{" + newLine + "}";
			fmain = fmain  + newLine + "//--" + newLine ;
			tx = stctrl[0];
			string[] s0 = tx.Split('^');
			string frm = s0[1] ;
			// Saved because the font branch decodes styles into dck[11..13]; restored at the end.
			memodck();
			for(int i=0;i<stctrl.Length;i++)
			{
				if (stctrl[i] != "")
                {
					tx = stctrl[i];
					string[] s1 = tx.Split('^');
					// Field 0 is used as the class name, e.g. "static System.Windows.Forms.Button
					// button1 = new System.Windows.Forms.Button();".
					dec = dec + "static System.Windows.Forms." + s1[0] + " " + s1[1] + " = new System.Windows.Forms." + s1[0]  + "();" + newLine;
					// The form record gets its Text but no Location; a size is still emitted
					// below.
					if (s1[0] == "Form")
                    {
						fmain =fmain + s1[1] + ".Text=\"" + s1[5] + "\";" + newLine;
					}
					else
                    {
						if (s1[3] != "")
                        {
							sizec = multcoord(s1[3],VGA) ;
							fmain =fmain + s1[1] + ".Location = new System.Drawing.Point(" + sizec + ");" + newLine ;
                        }
                    }
					if (s1[4] != "")
                    {
						sizec = multcoord(s1[4],VGA) ;
						fmain =fmain + s1[1] + ".Size = new System.Drawing.Size(" + sizec + ");" + newLine ;
                    }
					// Every comma part becomes an Items.Add, so here a single item is added too,
					// unlike in the preview.
					if (s1[0] == "ComboBox" || s1[0] == "ListBox")
					{
						tx = s1[5];
						string[] s3=tx.Split(',');
						for (int j = 0; j < s3.Length; j++)
						{
							fmain = fmain + s1[1] + ".Items.Add(\"" + s3[j] + "\");" + newLine;
						}
					}
					fmain =fmain + s1[1] + ".Name=\"" + s1[1] + "\";" + newLine ;
					if (s1[0] == "ListView")
					{
						fmain = fmain + s1[1] + ".View = System.Windows.Forms.View.Details;" + newLine ;
						if (s1[5] != "")
						{
							string[] s2 = s1[5].Split(',');
							string[] s21 = s1[4].Split(',');
							int wc = 20;
							// Same width rule as the preview; header variables are named
							// <name>columnHeader<i>.
							if (s1[4] != "") wc = int.Parse(s21[0]) / s2.Length;
							for (int i0 = 0; i0 < s2.Length; i0++)
							{
								string sa = s1[1] + "columnHeader" + i0.ToString();
								fmain = fmain + "ColumnHeader " + sa + "= new ColumnHeader();" + newLine;
								fmain = fmain + sa + ".Text=\"" + s2[i0] + "\";" + newLine;
								fmain = fmain + sa + ".Width = " + wc + ";" + newLine;
								fmain = fmain + s1[1] + ".Columns.Add(" + sa + ");" + newLine;
							}
						}
					}
					if (s1[0] == "TabControl")
					{
						if (s1[5] != "")
						{
							tx = s1[5];
							string[] s2 = tx.Split(',');
							string thr = "";
							for (int i0 = 0; i0 < s2.Length; i0++)
							{
								string as0 = ReplaceEsp(s2[i0]);
								thr = "t" + as0;
								fmain = fmain + "TabPage " + thr + " = new TabPage();" + newLine;
								fmain = fmain + thr + ".Text=\"" + s2[i0] + "\";" + newLine;
								fmain = fmain + s1[1] + ".TabPages.Add(" + thr + ");" + newLine;
							}
						}
					}
					// Field 2 is emitted verbatim as TabIndex.
					if (s1[2] != "")
                    {
						fmain = fmain + s1[1] + ".TabIndex=" +  s1[2] + ";" + newLine ;
                    }
					if (s1[0] == "TextBox")
                    {
						fmain = fmain + s1[1] + ".Text=\"" + s1[5] + "\";" + newLine ;
						if (s1[6] != "0")
                        {
							int t6 = int.Parse(s1[6]);
							fmain = fmain + s1[1] + ".TextAlign = System.Windows.Forms.HorizontalAlignment." + align[t6] + ";" + newLine ;
                        }
						if (s1[12] != "0")
                        {
							int t12 = int.Parse(s1[12]);
							fmain = fmain + s1[1] + ".ScrollBars = System.Windows.Forms.ScrollBars." + scroll[t12] + ";" + newLine ;
							// With scrollbars set and wrap off, WordWrap=false is written
							// explicitly.
							if (s1[15] == "0")
                            { fmain = fmain + s1[1] + ".WordWrap=false;" + newLine ;}
                        }
						if (s1[14] == "1")
                        {
							fmain = fmain + s1[1] + ".Multiline=true;" + newLine ;
                        }
						if (s1[15] == "1")
                        {
							fmain = fmain + s1[1] + ".WordWrap=true;" + newLine ;
                        }
                    }
					if (s1[16] == "1")
                    {
						fmain = fmain + s1[1] + ".Visible=false;" + newLine;
                    }
					if (s1[17] == "1")
                    {
						fmain = fmain + s1[1] + ".Enabled=false;" + newLine;
                    }
					if (s1[0] =="Label" || s1[0]=="Button")
                    {
						fmain = fmain + s1[1] + ".Text=\"" + s1[5] + "\";" + newLine ;
                    }
					// Example: button1 with event index 1 gives "button1.Click += new
					// System.EventHandler(button1_Click);" and an empty stub button1_Click with
					// System.EventArgs; KeyDown instead gives System.Windows.Forms.KeyEventHandler
					// and KeyEventArgs.
					if (s1[29] != "0")
                    {
						int t29 = int.Parse(s1[29]);
						evn=tbeven[t29];
						// Key events take their own delegate and event argument types.
						string kd = "System.";
						if (evn == "KeyPress") kd = "System.Windows.Forms.KeyPress";
						else if (evn == "KeyUp" || evn == "KeyDown") kd = "System.Windows.Forms.Key";
						fonc= fonc + newLine + "static void "+ s1[1] + "_" + evn + mcl.Replace("System.EventArgs", kd + "EventArgs") ;
						fmain = fmain + s1[1] + "." + evn + " += new " + kd + "EventHandler(" + s1[1]  + "_" + evn + ");" + newLine ;
                    }
					if (s1[7] != "0")
                    {
						int t7 = int.Parse(s1[7]);
						// Colour names come from tcolor, so they must be valid
						// System.Drawing.Color members.
						fmain = fmain + s1[1] + ".ForeColor = System.Drawing.Color." + tcolor[t7] + ";" + newLine ;
                    }
					if (s1[8] != "0")
                    {
						int t8 = int.Parse(s1[8]);
						fmain = fmain + s1[1] + ".BackColor = System.Drawing.Color." + tcolor[t8] + ";" + newLine ;
                    }
					// Example: fields 9=1, 10=4, 11=7 give new
					// System.Drawing.Font("Tahoma",10F,System.Drawing.FontStyle.Bold |
					// System.Drawing.FontStyle.Italic).
					if (s1[9] != "0")
                    {
						int t9= int.Parse(s1[9]);
						int t10 = int.Parse(s1[10]);
						int t11= int.Parse(s1[11]);
						string cs="System.Drawing.FontStyle.Regular";
						bool ba = false ;
						Wcassecode(t10);
						if (dck[11])
                        {
							cs="System.Drawing.FontStyle.Bold";
							ba = true ;
                        }
						if (dck[12] && !ba)
                        {
							cs= "System.Drawing.FontStyle.Italic";
							ba = true;
						}
						else
                        {
                            if (dck[12] && ba)
                            {
								cs=cs + " | System.Drawing.FontStyle.Italic";
                            }
						}
						if (dck[13] && !ba)
                        {
							cs="System.Drawing.FontStyle.Underline";
						}
						else
                        {
                            if (dck[13] && ba)
                            {
								cs = cs + " | System.Drawing.FontStyle.Underline";
                            }
						}
						fmain = fmain + s1[1] + ".Font = new System.Drawing.Font(\"" + fnt[t9] + "\"," +  tfh[t11]  + "F," +  cs  + ");" + newLine ;
                    }

					// Builds an OR of AnchorStyles members in Top, Left, Bottom, Right order,
					// inserting the separator only after the first side.
					if (s1[18]=="1" || s1[19]=="1" ||s1[20]=="1" ||s1[21]=="1")
                    {
						tx="";
						fmain = fmain + s1[1] + ".Anchor = AnchorStyles." ;
						bool babc=false ;
						if (s1[18]=="1")
                        {
							fmain = fmain + "Top";
							babc = true;
                        }
						if (s1[19]=="1")
                        {
							if (babc)
								tx=" | AnchorStyles." ;
							else
								tx="";
							fmain = fmain + tx + "Left";
							babc = true;
                        }
						if (s1[20]=="1")
                        {
							if (babc)
								tx=" | AnchorStyles." ;
							else
								tx="";
							fmain = fmain + tx + "Bottom";
							babc = true;
                        }
						if (s1[21]=="1")
                        {
							if (babc)
								tx=" | AnchorStyles." ;
							else
								tx = "";
							fmain = fmain + tx + "Right";
							babc = true;
                        }
						fmain = fmain + ";" + newLine ;
                    }
					// tx is overwritten by each set flag in Top, Left, Bottom, Right, Fill order,
					// so the last one is written.
					if (s1[22]=="1" || s1[23]=="1" ||s1[24]=="1" ||s1[25]=="1" ||s1[26]=="1")
                    {
						fmain = fmain + s1[1] + ".Dock = System.Windows.Forms.DockStyle." ;
						tx="";
						if (s1[22]=="1")
                        {
							tx="Top;" ;
                        }
						if (s1[23]=="1")
                        {
							tx="Left;" ;
                        }
						if (s1[24]=="1")
                        {
							tx="Bottom;" ;
                        }
						if (s1[25]=="1")
                        {
							tx="Right;" ;
                        }
						if (s1[26]=="1")
                        {
							tx="Fill;" ;
                        }
						fmain = fmain + tx + newLine ;
                    }
					if (s1[0] == "CheckBox" || s1[0] == "RadioButton")
                    {
						if (s1[13] == "1")
                        {
							fmain = fmain + s1[1] + ".Checked=true;" + newLine ;
                        }
						fmain = fmain + s1[1] + ".Text=\"" + s1[5] + "\";" + newLine ;
                    }
					fmain = fmain + "//--" + newLine ;

					// Parent precedence is panel (field 27), then tab page (field 28), then the
					// form; the form record itself is never added anywhere.
					if (s1[27] != "")
                    {
						ajout = ajout + s1[27] + ".Controls.Add(" + s1[1] + ");" + newLine ;
                    }
					else
                    {
						if (s1[28] != "")
                        {
							ajout = ajout + "t" + s1[28] + ".Controls.Add(" + s1[1] + ");" + newLine ;
                        }
						else
                        {
							if (s1[0] != "Form")
                            {
								ajout = ajout + frm + ".Controls.Add(" + s1[1] + ");" + newLine ;
							}
                        }
                    }
                }
            }
			// Gives the editor's style buttons their dck state back.
			restauredck();
		}

		/// <summary>
		/// With bt set, both numbers are doubled: "10,20" becomes "20,40"; otherwise the text is
		/// returned unchanged.
		/// </summary>
		static string multcoord(string dt, bool bt)
        {
			if (bt)
            {
				string [] t1=dt.Split(',');
				int t2 = int.Parse(t1[0]) * 2 ;
				int t3 = int.Parse(t1[1]) * 2 ;
				return t2.ToString() + "," + t3.ToString();
            }
			else
				return  dt ;
        }
		
		
		/// <summary>
		/// Stores the top-level list in tabmenu[0]; a non-empty list refreshes cMenu and empties
		/// the second and third inputs, though the stored submenu slots keep their old lists.
		/// </summary>
		static void bGo_Click(object sender, EventArgs e) 
		{
			string tmp = "";
			tmp = tMenu1.Text ;
			tabmenu[0] = tmp ;  
			if (tmp != "")
            {
				insertcMenu(tmp);
				tMenu2.Text = "";
				cMenu2.Items.Clear();
				tMenu3.Text = "";
            }
			else
            {
				cMenu.Items.Clear();
            }
		}
		
		
		

		/// <summary>
		/// Stores the submenu list of the selected top item one slot after its index; top item 0
		/// writes tabmenu[1].
		/// </summary>
		static void bGo2_Click(object sender, EventArgs e) 
		{
			string tmp = "";
			if (cMenu.SelectedIndex > -1)
				{
				tmp =  tMenu2.Text ;
				tabmenu[cMenu.SelectedIndex+1] =  tmp  ;  
				if (tmp !="")
                {
					insertcMenu2(tmp);
					tMenu3.Text = "";
                }
				else
                {
					cMenu2.Items.Clear();
                }
			}
		}

		/// <summary>
		/// Stores the third-level list at n1*20+n2; top item 1 and submenu 2 write slot 22. A
		/// second-level selection is required.
		/// </summary>
		static void bGo3_Click(object sender, EventArgs e) 
		{
			int n1 = cMenu.SelectedIndex;
			int n2 = cMenu2.SelectedIndex;
			if (n2 > -1)
			{
				tabmenuItem[n1*20 + n2 ] =  tMenu3.Text ;
			}
		}

		
		
		/// <summary>
		/// Rebuilds cMenu from a comma list and selects the first entry.
		/// </summary>
		static void insertcMenu(string dat)
		{
			string []chmp=dat.Split(',');
			cMenu.BeginUpdate();
			cMenu.Items.Clear();
			for(int i=0;i < chmp.Length ;i++)
			{
				cMenu.Items.Add(chmp[i]);
			}
			cMenu.EndUpdate();
			cMenu.SelectedIndex=0;
		}
		/// <summary>
		/// Rebuilds cMenu2 from a comma list and selects the first entry.
		/// </summary>
		static void insertcMenu2(string dat)
		{
			string []chmp=dat.Split(',');
			cMenu2.Items.Clear();
			for(int i=0 ;i< chmp.Length ;i++)
			{
				cMenu2.Items.Add(chmp[i]);
			}
			cMenu2.EndUpdate();
			cMenu2.SelectedIndex=0;
		}

		/// <summary>
		/// Writes the editor text to the chosen file exactly as shown.
		/// </summary>
		static void menuCodeSave_Copy(object sender, EventArgs e)
		{
			SaveFileDialog dlg=new SaveFileDialog();
			dlg.Filter="*.css|*.css";
			dlg.ShowDialog();
			if(dlg.FileName == "")
				return;
			StreamWriter objWriter = File.CreateText(dlg.FileName);
			objWriter.Write(editor.Text);
			objWriter.Close();
		}

		/// <summary>
		/// Loads the submenu list of the selected top item into the second level and shows the
		/// third-level list of its first submenu, which matches cMenu2's selection of index 0.
		/// </summary>
		static void MenuEdit_Click(object sender, EventArgs e)
		{
			int n = cMenu.SelectedIndex;
			string s2 = "";
			if (n > -1)
            {
				s2 = tabmenu[n+1] ;
				tMenu2.Text=s2 ;
				tMenu3.Text = "" ;
				cMenu2.Items.Clear();
				if (s2 != "")
                {
					insertcMenu2(s2);
					// n*20 is the slot of submenu 0 under top item n.
					tMenu3.Text = tabmenuItem[n*20] ;
                }
            }
		}

		/// <summary>
		/// Shows the stored third-level list for the selected top and submenu pair.
		/// </summary>
		static void MenuEdit2_Click(object sender, EventArgs ev)
		{
			int o2 = cMenu2.SelectedIndex;
			int o1 = cMenu.SelectedIndex;
			if (o2 > -1)
				tMenu3.Text = tabmenuItem[o2 + o1 * 20];
		}


		/// <summary>
		/// Increments the chosen type's counter and proposes a default name, e.g. the first Label
		/// gives "label1"; lChoix takes the type name that writeform stores as field 0, while the
		/// other fields keep their current values.
		/// </summary>
		static void bNew_Click(object sender, EventArgs e)
		{
            int n = cChoix.SelectedIndex;
            ctcontrole[n] = ctcontrole[n] + 1 ;
            int g = ctcontrole[n] ;
			lChoix.Text = cChoix.Text;
			tName.Text = Contrlnom[n] + g.ToString() ;
		}
	}
}
