/*
 * Builds a Windows CE script-editor window: a multiline TextBox inside a center panel, framed by
 * four 2-pixel border panels, with a nested main menu and a bottom toolbar of picture-box buttons.
 * Load, Save, Run, the View switches, Help, About, Close and Format document all route to empty
 * virtual handlers, so a derived form supplies that behaviour. Cut, copy, paste and undo are done
 * here by sending window messages to the editor's native handle, and the Insert code items replace
 * the editor's selection with fixed code templates. Toolbar buttons swap between normal and
 * pressed images loaded from HRConfig.iconesFolder, and the Toolbar menu item shows or hides the
 * toolbar.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using Microsoft.WindowsCE.Forms;

using vallera.system;

namespace css_plugin.presentation
{
  /// <summary>
  /// Derived forms reach the editor, the center panel, the Toolbar menu item and the User plugins
  /// menu item through protected members; everything else stays private.
  /// </summary>
  public class GUI_base : System.Windows.Forms.Form {

    private MainMenu mainMenu1;
    private MenuItem menuItem1;
    private MenuItem menuItem6;
    private MenuItem menuViewScript;
    private MenuItem menuViewInterp;
    private MenuItem menuViewOutput;
    private MenuItem menuExit;
    private MenuItem menuItem2;
    private MenuItem menuItem7;
    private MenuItem menuItem8;
    private MenuItem menuItem3;
    private MenuItem menuItem4;
    private MenuItem menuHelpManual;
    private Panel outerLeft;
    private Panel outerRight;
    private Panel outerBottom;
    private Panel outerTop;
    protected Panel outerCenter;
    private MenuItem menuItem5;
    private PictureBox pbLoad;
    private Panel pbToolbar;
    private PictureBox pbSave;
    private PictureBox pbRun;
    protected MenuItem menuItem10;
    private MenuItem menuItem11;
    private MenuItem menuItem12;
    private PictureBox pbIndex;
    private PictureBox pbManual;
    private MenuItem menuItem9;
    private MenuItem menuItem13;
    private MenuItem menuItem14;
    private MenuItem menuItem15;
    private MenuItem menuItem16;
    private MenuItem menuItem17;
    private MenuItem menuItem18;
    private MenuItem menuItem19;
    /// <summary>
    /// Created with only a caption and neither children nor a Click handler, so a derived form can
    /// fill it with entries.
    /// </summary>
    protected MenuItem userPlugins;
    private MenuItem menuItem21;
    private MenuItem menuItem22;
    private MenuItem menuItem23;
    private MenuItem menuItem26;
    private MenuItem menuItem24;
    private MenuItem menuItem25;
    private MenuItem menuItem27;
    private MenuItem menuItem20;
    private MenuItem menuItem28;
    private MenuItem menuItem29;
    private MenuItem menuItem30;
    /// <summary>
    /// Line separator used by every Insert code template, so inserted lines match whatever HRTools
    /// defines as a new line.
    /// </summary>
    string nl = HRTools.newLine;
    private MenuItem menuItem31;
    private MenuItem menuItem32;
    private MenuItem menuItem33;
    /// <summary>
    /// Filled into the center panel with both scroll bars and no word wrap; MaxLength is set to
    /// 999999 so long scripts are not cut off at the control's default limit.
    /// </summary>
    protected TextBox editor;

    public GUI_base() {
      // Must run before any handler touches the controls, since every field is created inside it.
      InitializeComponent();
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
      base.Dispose( disposing );
    }

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.editor = new System.Windows.Forms.TextBox();
      this.mainMenu1 = new System.Windows.Forms.MainMenu();
      this.menuItem1 = new System.Windows.Forms.MenuItem();
      this.menuItem2 = new System.Windows.Forms.MenuItem();
      this.menuItem7 = new System.Windows.Forms.MenuItem();
      this.menuItem8 = new System.Windows.Forms.MenuItem();
      this.menuItem9 = new System.Windows.Forms.MenuItem();
      this.menuItem16 = new System.Windows.Forms.MenuItem();
      this.menuItem17 = new System.Windows.Forms.MenuItem();
      this.menuItem15 = new System.Windows.Forms.MenuItem();
      this.menuItem13 = new System.Windows.Forms.MenuItem();
      this.menuItem14 = new System.Windows.Forms.MenuItem();
      this.menuItem18 = new System.Windows.Forms.MenuItem();
      this.menuItem20 = new System.Windows.Forms.MenuItem();
      this.menuItem28 = new System.Windows.Forms.MenuItem();
      this.menuItem6 = new System.Windows.Forms.MenuItem();
      this.menuViewScript = new System.Windows.Forms.MenuItem();
      this.menuViewInterp = new System.Windows.Forms.MenuItem();
      this.menuViewOutput = new System.Windows.Forms.MenuItem();
      this.menuItem10 = new System.Windows.Forms.MenuItem();
      this.menuItem21 = new System.Windows.Forms.MenuItem();
      this.menuItem22 = new System.Windows.Forms.MenuItem();
      this.menuItem23 = new System.Windows.Forms.MenuItem();
      this.menuItem26 = new System.Windows.Forms.MenuItem();
      this.menuItem24 = new System.Windows.Forms.MenuItem();
      this.menuItem27 = new System.Windows.Forms.MenuItem();
      this.menuItem25 = new System.Windows.Forms.MenuItem();
      this.menuItem29 = new System.Windows.Forms.MenuItem();
      this.menuItem30 = new System.Windows.Forms.MenuItem();
      this.menuItem11 = new System.Windows.Forms.MenuItem();
      this.menuItem12 = new System.Windows.Forms.MenuItem();
      this.menuItem19 = new System.Windows.Forms.MenuItem();
      this.userPlugins = new System.Windows.Forms.MenuItem();
      this.menuItem3 = new System.Windows.Forms.MenuItem();
      this.menuItem4 = new System.Windows.Forms.MenuItem();
      this.menuHelpManual = new System.Windows.Forms.MenuItem();
      this.menuItem5 = new System.Windows.Forms.MenuItem();
      this.menuExit = new System.Windows.Forms.MenuItem();
      this.outerLeft = new System.Windows.Forms.Panel();
      this.outerRight = new System.Windows.Forms.Panel();
      this.outerBottom = new System.Windows.Forms.Panel();
      this.outerTop = new System.Windows.Forms.Panel();
      this.outerCenter = new System.Windows.Forms.Panel();
      this.pbToolbar = new System.Windows.Forms.Panel();
      this.pbIndex = new System.Windows.Forms.PictureBox();
      this.pbManual = new System.Windows.Forms.PictureBox();
      this.pbRun = new System.Windows.Forms.PictureBox();
      this.pbSave = new System.Windows.Forms.PictureBox();
      this.pbLoad = new System.Windows.Forms.PictureBox();
      this.menuItem31 = new System.Windows.Forms.MenuItem();
      this.menuItem32 = new System.Windows.Forms.MenuItem();
      this.menuItem33 = new System.Windows.Forms.MenuItem();
      this.outerCenter.SuspendLayout();
      this.pbToolbar.SuspendLayout();
      this.SuspendLayout();
      // 
      // editor
      // 
      this.editor.Dock = System.Windows.Forms.DockStyle.Fill;
      this.editor.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
      this.editor.Location = new System.Drawing.Point(0, 0);
      this.editor.MaxLength = 999999;
      this.editor.Multiline = true;
      this.editor.Name = "editor";
      this.editor.ScrollBars = System.Windows.Forms.ScrollBars.Both;
      this.editor.Size = new System.Drawing.Size(316, 158);
      this.editor.TabIndex = 0;
      this.editor.WordWrap = false;
      // 
      // mainMenu1
      // 
      this.mainMenu1.MenuItems.Add(this.menuItem1);
      this.mainMenu1.MenuItems.Add(this.menuExit);
      // 
      // menuItem1
      // 
      this.menuItem1.MenuItems.Add(this.menuItem2);
      this.menuItem1.MenuItems.Add(this.menuItem9);
      this.menuItem1.MenuItems.Add(this.menuItem6);
      this.menuItem1.MenuItems.Add(this.menuItem21);
      this.menuItem1.MenuItems.Add(this.menuItem11);
      this.menuItem1.MenuItems.Add(this.menuItem19);
      this.menuItem1.MenuItems.Add(this.menuItem3);
      this.menuItem1.Text = "Menu";
      // 
      // menuItem2
      // 
      this.menuItem2.MenuItems.Add(this.menuItem31);
      this.menuItem2.MenuItems.Add(this.menuItem7);
      this.menuItem2.MenuItems.Add(this.menuItem8);
      this.menuItem2.Text = "File";
      // 
      // menuItem7
      // 
      this.menuItem7.Text = "Load";
      this.menuItem7.Click += new System.EventHandler(this.hrLoad_Click);
      // 
      // menuItem8
      // 
      this.menuItem8.Text = "Save";
      this.menuItem8.Click += new System.EventHandler(this.hrSave_Click);
      // 
      // menuItem9
      // 
      this.menuItem9.MenuItems.Add(this.menuItem16);
      this.menuItem9.MenuItems.Add(this.menuItem17);
      this.menuItem9.MenuItems.Add(this.menuItem15);
      this.menuItem9.MenuItems.Add(this.menuItem13);
      this.menuItem9.MenuItems.Add(this.menuItem14);
      this.menuItem9.MenuItems.Add(this.menuItem18);
      this.menuItem9.MenuItems.Add(this.menuItem33);
      this.menuItem9.MenuItems.Add(this.menuItem32);
      this.menuItem9.MenuItems.Add(this.menuItem20);
      this.menuItem9.Text = "Edit";
      // 
      // menuItem16
      // 
      this.menuItem16.Text = "Undo";
      this.menuItem16.Click += new System.EventHandler(this.menuEditUndo_Click);
      // 
      // menuItem17
      // 
      this.menuItem17.Text = "-";
      // 
      // menuItem15
      // 
      this.menuItem15.Text = "Cut";
      this.menuItem15.Click += new System.EventHandler(this.menuEditCut_Click);
      // 
      // menuItem13
      // 
      this.menuItem13.Text = "Copy";
      this.menuItem13.Click += new System.EventHandler(this.menuEditCopy_Click);
      // 
      // menuItem14
      // 
      this.menuItem14.Text = "Paste";
      this.menuItem14.Click += new System.EventHandler(this.menuEditPaste_Click);
      // 
      // menuItem18
      // 
      this.menuItem18.Text = "-";
      // 
      // menuItem20
      // 
      this.menuItem20.MenuItems.Add(this.menuItem28);
      this.menuItem20.Text = "Advanced";
      // 
      // menuItem28
      // 
      this.menuItem28.Text = "Format document";
      this.menuItem28.Click += new System.EventHandler(this.menuEditAdvancedFormatDocument_Click);
      // 
      // menuItem6
      // 
      this.menuItem6.MenuItems.Add(this.menuViewScript);
      this.menuItem6.MenuItems.Add(this.menuViewInterp);
      this.menuItem6.MenuItems.Add(this.menuViewOutput);
      this.menuItem6.MenuItems.Add(this.menuItem10);
      this.menuItem6.Text = "View";
      // 
      // menuViewScript
      // 
      this.menuViewScript.Text = "Source code";
      this.menuViewScript.Click += new System.EventHandler(this.menuViewScript_Click);
      // 
      // menuViewInterp
      // 
      this.menuViewInterp.Text = "Tokens";
      this.menuViewInterp.Click += new System.EventHandler(this.menuViewInterp_Click);
      // 
      // menuViewOutput
      // 
      this.menuViewOutput.Text = "Output";
      this.menuViewOutput.Click += new System.EventHandler(this.menuViewOutput_Click);
      // 
      // menuItem10
      // 
      this.menuItem10.Text = "Toolbar";
      this.menuItem10.Click += new System.EventHandler(this.menuItem10_Click);
      // 
      // menuItem21
      // 
      this.menuItem21.MenuItems.Add(this.menuItem22);
      this.menuItem21.MenuItems.Add(this.menuItem23);
      this.menuItem21.MenuItems.Add(this.menuItem26);
      this.menuItem21.MenuItems.Add(this.menuItem24);
      this.menuItem21.MenuItems.Add(this.menuItem27);
      this.menuItem21.MenuItems.Add(this.menuItem25);
      this.menuItem21.MenuItems.Add(this.menuItem29);
      this.menuItem21.MenuItems.Add(this.menuItem30);
      this.menuItem21.Text = "Insert code";
      // 
      // menuItem22
      // 
      this.menuItem22.Text = "For block";
      this.menuItem22.Click += new System.EventHandler(this.insertForBlock_Click);
      // 
      // menuItem23
      // 
      this.menuItem23.Text = "While block";
      this.menuItem23.Click += new System.EventHandler(this.insertWhileBlock_Click);
      // 
      // menuItem26
      // 
      this.menuItem26.Text = "If Else block";
      this.menuItem26.Click += new System.EventHandler(this.insertIfElseBlock_Click);
      // 
      // menuItem24
      // 
      this.menuItem24.Text = "Function block";
      this.menuItem24.Click += new System.EventHandler(this.insertFunctionBlock_Click);
      // 
      // menuItem27
      // 
      this.menuItem27.Text = "Namespace block";
      this.menuItem27.Click += new System.EventHandler(this.insertNamespaceBlock_Click);
      // 
      // menuItem25
      // 
      this.menuItem25.Text = "Class block";
      this.menuItem25.Click += new System.EventHandler(this.insertClassBlock_Click);
      // 
      // menuItem29
      // 
      this.menuItem29.Text = "Hello world message";
      this.menuItem29.Click += new System.EventHandler(this.insertHelloWorldBlock_Click);
      // 
      // menuItem30
      // 
      this.menuItem30.Text = "Hello world form";
      this.menuItem30.Click += new System.EventHandler(this.insertHelloWorldFormBlock_Click);
      // 
      // menuItem11
      // 
      this.menuItem11.MenuItems.Add(this.menuItem12);
      this.menuItem11.Text = "Debug";
      // 
      // menuItem12
      // 
      this.menuItem12.Text = "Run";
      this.menuItem12.Click += new System.EventHandler(this.hrRun_Click);
      // 
      // menuItem19
      // 
      this.menuItem19.MenuItems.Add(this.userPlugins);
      this.menuItem19.Text = "Tools";
      // 
      // userPlugins
      // 
      this.userPlugins.Text = "User plugins";
      // 
      // menuItem3
      // 
      this.menuItem3.MenuItems.Add(this.menuItem4);
      this.menuItem3.MenuItems.Add(this.menuHelpManual);
      this.menuItem3.MenuItems.Add(this.menuItem5);
      this.menuItem3.Text = "Help";
      // 
      // menuItem4
      // 
      this.menuItem4.Text = "About";
      this.menuItem4.Click += new System.EventHandler(this.menuAbout_Click);
      // 
      // menuHelpManual
      // 
      this.menuHelpManual.Text = "C# IDE Mobile Manual";
      this.menuHelpManual.Click += new System.EventHandler(this.menuHelpManual_Click);
      // 
      // menuItem5
      // 
      this.menuItem5.Text = "MS.NET2CF Index";
      this.menuItem5.Click += new System.EventHandler(this.menuViewInspector_Click);
      // 
      // menuExit
      // 
      this.menuExit.Text = "Close";
      this.menuExit.Click += new System.EventHandler(this.menuExit_Click);
      // 
      // outerLeft
      // 
      this.outerLeft.Dock = System.Windows.Forms.DockStyle.Left;
      this.outerLeft.Location = new System.Drawing.Point(0, 0);
      this.outerLeft.Name = "outerLeft";
      this.outerLeft.Size = new System.Drawing.Size(2, 188);
      // 
      // outerRight
      // 
      this.outerRight.Dock = System.Windows.Forms.DockStyle.Right;
      this.outerRight.Location = new System.Drawing.Point(318, 0);
      this.outerRight.Name = "outerRight";
      this.outerRight.Size = new System.Drawing.Size(2, 188);
      // 
      // outerBottom
      // 
      this.outerBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
      this.outerBottom.Location = new System.Drawing.Point(2, 186);
      this.outerBottom.Name = "outerBottom";
      this.outerBottom.Size = new System.Drawing.Size(316, 2);
      // 
      // outerTop
      // 
      this.outerTop.Dock = System.Windows.Forms.DockStyle.Top;
      this.outerTop.Location = new System.Drawing.Point(2, 0);
      this.outerTop.Name = "outerTop";
      this.outerTop.Size = new System.Drawing.Size(316, 2);
      // 
      // outerCenter
      // 
      this.outerCenter.Controls.Add(this.editor);
      this.outerCenter.Controls.Add(this.pbToolbar);
      this.outerCenter.Dock = System.Windows.Forms.DockStyle.Fill;
      this.outerCenter.Location = new System.Drawing.Point(2, 2);
      this.outerCenter.Name = "outerCenter";
      this.outerCenter.Size = new System.Drawing.Size(316, 184);
      // 
      // pbToolbar
      // 
      this.pbToolbar.Controls.Add(this.pbIndex);
      this.pbToolbar.Controls.Add(this.pbManual);
      this.pbToolbar.Controls.Add(this.pbRun);
      this.pbToolbar.Controls.Add(this.pbSave);
      this.pbToolbar.Controls.Add(this.pbLoad);
      this.pbToolbar.Dock = System.Windows.Forms.DockStyle.Bottom;
      this.pbToolbar.Location = new System.Drawing.Point(0, 158);
      this.pbToolbar.Name = "pbToolbar";
      this.pbToolbar.Size = new System.Drawing.Size(316, 26);
      // 
      // pbIndex
      // 
      this.pbIndex.Dock = System.Windows.Forms.DockStyle.Right;
      this.pbIndex.Location = new System.Drawing.Point(264, 0);
      this.pbIndex.Name = "pbIndex";
      this.pbIndex.Size = new System.Drawing.Size(26, 26);
      this.pbIndex.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
      this.pbIndex.Click += new System.EventHandler(this.menuViewInspector_Click);
      this.pbIndex.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pbIndex_MouseDown);
      this.pbIndex.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pbIndex_MouseUp);
      // 
      // pbManual
      // 
      this.pbManual.Dock = System.Windows.Forms.DockStyle.Right;
      this.pbManual.Location = new System.Drawing.Point(290, 0);
      this.pbManual.Name = "pbManual";
      this.pbManual.Size = new System.Drawing.Size(26, 26);
      this.pbManual.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
      this.pbManual.Click += new System.EventHandler(this.menuHelpManual_Click);
      this.pbManual.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pbManual_MouseDown);
      this.pbManual.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pbManual_MouseUp);
      // 
      // pbRun
      // 
      this.pbRun.Dock = System.Windows.Forms.DockStyle.Left;
      this.pbRun.Location = new System.Drawing.Point(52, 0);
      this.pbRun.Name = "pbRun";
      this.pbRun.Size = new System.Drawing.Size(26, 26);
      this.pbRun.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
      this.pbRun.Click += new System.EventHandler(this.hrRun_Click);
      this.pbRun.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pbRun_MouseDown);
      this.pbRun.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pbRun_MouseUp);
      // 
      // pbSave
      // 
      this.pbSave.Dock = System.Windows.Forms.DockStyle.Left;
      this.pbSave.Location = new System.Drawing.Point(26, 0);
      this.pbSave.Name = "pbSave";
      this.pbSave.Size = new System.Drawing.Size(26, 26);
      this.pbSave.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
      this.pbSave.Click += new System.EventHandler(this.hrSave_Click);
      this.pbSave.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pbSave_MouseDown);
      this.pbSave.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pbSave_MouseUp);
      // 
      // pbLoad
      // 
      this.pbLoad.Dock = System.Windows.Forms.DockStyle.Left;
      this.pbLoad.Location = new System.Drawing.Point(0, 0);
      this.pbLoad.Name = "pbLoad";
      this.pbLoad.Size = new System.Drawing.Size(26, 26);
      this.pbLoad.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
      this.pbLoad.Click += new System.EventHandler(this.hrLoad_Click);
      this.pbLoad.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pbLoad_MouseDown);
      this.pbLoad.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pbLoad_MouseUp);
      // 
      // menuItem31
      // 
      this.menuItem31.Text = "New";
      this.menuItem31.Click += new System.EventHandler(this.hrNew_Click);
      // 
      // menuItem32
      // 
      this.menuItem32.Text = "-";
      // 
      // menuItem33
      // 
      this.menuItem33.Text = "Select all";
      this.menuItem33.Click += new System.EventHandler(this.menuEditSelectAll_Click);
      // 
      // GUI_base
      // 
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
      this.AutoScroll = true;
      this.ClientSize = new System.Drawing.Size(320, 188);
      this.Controls.Add(this.outerCenter);
      this.Controls.Add(this.outerTop);
      this.Controls.Add(this.outerBottom);
      this.Controls.Add(this.outerRight);
      this.Controls.Add(this.outerLeft);
      this.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
      this.Menu = this.mainMenu1;
      this.Name = "GUI_base";
      this.Text = "C# IDE Mobile";
      this.outerCenter.ResumeLayout(false);
      this.pbToolbar.ResumeLayout(false);
      this.ResumeLayout(false);

    }
        /// <summary>
        /// Both the File menu item and the toolbar picture box of the same name are wired to this
        /// handler, so one override covers both routes.
        /// </summary>
        protected virtual void hrSave_Click(object sender, EventArgs e)
        {}
        protected virtual void hrLoad_Click(object sender, EventArgs e)
        {}
        protected virtual void hrRun_Click(object sender, EventArgs e)
        {}
    
        protected virtual void editorContent_SelectedIndexChanged(
            object sender, EventArgs e)
        {}
        
        protected virtual void menuExit_Click(object sender, System.EventArgs e)
        {} 
        
        protected virtual void menuViewScript_Click(
            object sender, System.EventArgs e)
        {} 
        protected virtual void menuViewInterp_Click(
            object sender, System.EventArgs e)
        {} 
        protected virtual void menuViewOutput_Click(
            object sender, System.EventArgs e)
        {} 

        /// <summary>
        /// Wired to the "MS.NET2CF Index" help item and to the pbIndex toolbar button, not to any
        /// View item.
        /// </summary>
        protected virtual void menuViewInspector_Click(
            object sender, System.EventArgs e)
        {} 

        protected virtual void menuAbout_Click(object sender, System.EventArgs e)
        {} 
        protected virtual void menuHelpManual_Click(
            object sender, System.EventArgs e)
        {} 
        /// <summary>
        /// Loads the "_down" image so the button looks pressed; the matching MouseUp restores the
        /// normal image. Each press builds a new Bitmap read from disk.
        /// </summary>
        private void pbLoad_MouseDown(object sender, MouseEventArgs e)
        {
         pbLoad.Image = new Bitmap(HRConfig.iconesFolder + 
                 "cs_ide_mobile_load_24_24_down.gif");
        }//end pbLoad_MouseDown
        private void pbLoad_MouseUp(object sender, MouseEventArgs e)
        {
         pbLoad.Image = new Bitmap(HRConfig.iconesFolder + 
                 "cs_ide_mobile_load_24_24.gif");
        }//end pbLoad_MouseUp
        private void pbSave_MouseDown(object sender, MouseEventArgs e)
        {
         pbSave.Image = new Bitmap(HRConfig.iconesFolder + 
                 "cs_ide_mobile_save_24_24_down.gif");
        }//end pbSave_MouseDown
        private void pbSave_MouseUp(object sender, MouseEventArgs e)
        {
         pbSave.Image = new Bitmap(HRConfig.iconesFolder + 
                 "cs_ide_mobile_save_24_24.gif");
        }//end pbSave_MouseUp
        private void pbRun_MouseDown(object sender, MouseEventArgs e)
        {
         pbRun.Image = new Bitmap(HRConfig.iconesFolder + 
                 "cs_ide_mobile_run_24_24_down.gif");
        }//end pbRun_MouseDown
        private void pbRun_MouseUp(object sender, MouseEventArgs e)
        {
         pbRun.Image = new Bitmap(HRConfig.iconesFolder + 
                 "cs_ide_mobile_run_24_24.gif");
        }//end pbRun_MouseUp
        private void pbIndex_MouseDown(object sender, MouseEventArgs e)
        {
         pbIndex.Image = new Bitmap(HRConfig.iconesFolder + 
                 "cs_ide_mobile_index_24_24_down.gif");
        }//end pbIndex_MouseDown
        private void pbIndex_MouseUp(object sender, MouseEventArgs e)
        {
         pbIndex.Image = new Bitmap(HRConfig.iconesFolder + 
                 "cs_ide_mobile_index_24_24.gif");
        }//end pbIndex_MouseUp
        private void pbManual_MouseDown(object sender, MouseEventArgs e)
        {
         pbManual.Image = new Bitmap(HRConfig.iconesFolder + 
                 "cs_ide_mobile_manual_24_24_down.gif");
        }//end pbManual_MouseDown
        private void pbManual_MouseUp(object sender, MouseEventArgs e)
        {
         pbManual.Image = new Bitmap(HRConfig.iconesFolder + 
                 "cs_ide_mobile_manual_24_24.gif");
        }//end pbManual_MouseUp




        
        /// <summary>
        /// Toggles the toolbar. Icon size follows the form width: a form 320 wide gets 18x18
        /// buttons and an 18-pixel toolbar, while one 480 wide keeps 26x26. The 24x24 images are
        /// stretched to fit because the boxes use StretchImage.
        /// </summary>
        protected void menuItem10_Click(object sender, System.EventArgs e)
        {
        Size iconSize = new Size(26,26);
        //if width is smaller than 400 let us display small toolbar icons
        if(this.Width < 400)
            {
             iconSize = new Size(18,18);
            }
        // Only the height follows the icon size; the width is kept and docking stretches the panel
        // across the bottom anyway.
        pbToolbar.Size= new Size(pbToolbar.Size.Width, iconSize.Height);
        pbLoad.Size = iconSize;
        pbSave.Size = iconSize;
        pbRun.Size = iconSize;
        pbIndex.Size = iconSize;
        pbManual.Size = iconSize; 
        //reload images
        pbLoad.Image = new Bitmap(
        HRConfig.iconesFolder + "cs_ide_mobile_load_24_24.gif");
        // Images are reloaded on every toggle, even when the toolbar is about to be hidden, so the
        // buttons never show a stale pressed image.
        pbSave.Image = new Bitmap(
        HRConfig.iconesFolder + "cs_ide_mobile_save_24_24.gif");
        pbRun.Image = new Bitmap(
        HRConfig.iconesFolder + "cs_ide_mobile_run_24_24.gif");
        pbIndex.Image = new Bitmap(
        HRConfig.iconesFolder + "cs_ide_mobile_index_24_24.gif");
        pbManual.Image = new Bitmap(
        HRConfig.iconesFolder + "cs_ide_mobile_manual_24_24.gif");   
            


            // The toolbar starts inside outerCenter, so the first click removes it. The check mark
            // is then set to match the new state.
            if(this.outerCenter.Controls.Contains(this.pbToolbar)
               ==true)
            {
                this.outerCenter.Controls.Remove(this.pbToolbar);
                menuItem10.Checked = false;
                return;
            }//end if

            if(this.outerCenter.Controls.Contains(this.pbToolbar)
               ==false)
            {
                // Putting the panel back in outerCenter makes it visible again, since hiding was
                // done only by removing it from the control tree.
                this.outerCenter.Controls.Add(this.pbToolbar);
                menuItem10.Checked = true;
                return;
            }//end if
            


        }//menuItem10_Click
        
        
    private void menuEditCut_Click(object sender, System.EventArgs e)
    {
    // Sends WM_CUT synchronously to the editor's native window, which moves the selection to the
    // clipboard; an empty selection changes nothing.
    Message msg = Message.Create(editor.Handle, 
                 HRWM_Codes.WM_CUT, System.IntPtr.Zero, System.IntPtr.Zero);
    MessageWindow.SendMessage(ref msg);    
    }//end editCut_Click

    private void menuEditCopy_Click(object sender, System.EventArgs e)
    {
    // Same pattern with WM_COPY: the native edit control copies the selection and the text is left
    // untouched.
    Message msg = Message.Create(editor.Handle, 
                 HRWM_Codes.WM_COPY, System.IntPtr.Zero, System.IntPtr.Zero);
    MessageWindow.SendMessage(ref msg);    
    }//end editCopy_Click

    private void menuEditPaste_Click(object sender, System.EventArgs e)
    {
    // WM_PASTE replaces the current selection, or inserts at the caret, with clipboard text.
    Message msg = Message.Create(editor.Handle, 
                 HRWM_Codes.WM_PASTE, System.IntPtr.Zero, System.IntPtr.Zero);
    MessageWindow.SendMessage(ref msg);    
    }//end editPaste_Click
    
    private void menuEditUndo_Click(object sender, System.EventArgs e)
    {
    // WM_UNDO asks the native edit control to revert its last edit; programmatic SelectedText
    // insertions go through that same control.
    Message msg = Message.Create(editor.Handle, 
                     HRWM_Codes.WM_UNDO, System.IntPtr.Zero, System.IntPtr.Zero);
    MessageWindow.SendMessage(ref msg);    
    }//end editUndo_Click


    private void insertForBlock_Click(object sender, System.EventArgs e)
    {    
        // Assigning SelectedText replaces any selected text or, with no selection, inserts at the
        // caret, so a template never wipes the rest of the script.
        editor.SelectedText =
         "for(int i=0;i<10;i++)" + nl + 
         "{" + nl + 
         ";" + nl +
         "}" +  nl ;
    }//end insertForBlock_Click

    private void insertWhileBlock_Click(object sender, System.EventArgs e)
    {    
        editor.SelectedText =
         "while(true)" + nl + 
         "{" + nl + 
         ";" + nl +
         "}" +  nl ;
    }//end insertWhileBlock_Click

    private void insertIfElseBlock_Click(object sender, System.EventArgs e)
    {    
        // Both branches hold an empty statement so the skeleton stays syntactically complete
        // before the user fills it in.
        editor.SelectedText =
         "if(true)" + nl + 
         "{" + nl + 
         ";" + nl +
         "}" +  nl +
         "else" + nl + 
         "{" + nl + 
         ";" + nl +
         "}" +  nl ;
    }//end insertIfElseBlock_Click

    private void insertFunctionBlock_Click(object sender, System.EventArgs e)
    {    
        // Returns 0 so the inserted function compiles as written with its int return type.
        editor.SelectedText =
         "public int funcName()" + nl + 
         "{" + nl + 
         "return 0;" + nl +
         "}" +  nl ;
    }//end insertFunctionBlock_Click

    private void insertNamespaceBlock_Click(object sender, System.EventArgs e)
    {    
        editor.SelectedText =
         "namespace NSName" + nl + 
         "{" + nl + 
         "}" +  nl ;
    }//end insertNamespaceBlock_Click

    private void insertClassBlock_Click(object sender, System.EventArgs e)
    {    
        // The constructor stub repeats the class name; renaming the class means renaming both.
        editor.SelectedText =
         "public class ClassName" + nl + 
         "{" + nl + 
         "ClassName(){;}" + nl +
         "}" +  nl ;
    }//end insertClassBlock_Click

    private void insertHelloWorldBlock_Click(object sender, System.EventArgs e)
    {    
        // Built line by line into a complete program with a static Main, so it can be run on its
        // own once inserted into an empty editor.
        string code = "";
        code +="using System.Windows.Forms;"+nl;
        code +="namespace TestNS"+nl;
        code +="{"+nl;
        code +="  class TestCL"+nl;
        code +="  {"+nl;
        code +="    public static void Main()"+nl;
        code +="    {"+nl;
        code +="      MessageBox.Show(\"Hello world\");"+nl;
        code +="    }"+nl;
        code +="  }"+nl;
        code +="}"+nl;
        editor.SelectedText = code;
    }//end insertHelloWorldBlock_Click
    
    
    private void insertHelloWorldFormBlock_Click(object sender, System.EventArgs e)
    {    
        string code = "";
        code +="using System.Windows.Forms;"+nl;
        code +="namespace TestNS"+nl;
        code +="{"+nl;
        // Inserts a complete form program: Main constructs the form and shows it modally. A label
        // and a button are placed at fixed positions (10,10) and (10,40), and the button's Click
        // shows a message box.
        code +="  class TestCL : Form"+nl;
        code +="  {"+nl;
        code +="    TestCL()"+nl;
        code +="    {"+nl;
        code +="      this.Text = \"Hello world\";"+nl;
        code +="      Label lab = new Label();"+nl;
        code +="      lab.Text = \"Hello world label\";"+nl;
        code +="      lab.Size = new System.Drawing.Size(180, 24);"+nl;
        code +="      lab.Location = new System.Drawing.Point(10,10);"+nl;
        code +="      this.Controls.Add(lab);"+nl;
        code +=""+nl;
        code +="      Button but = new Button();"+nl;
        code +="      but.Text = \"Hello world button\";"+nl;
        code +="      but.Size = new System.Drawing.Size(180, 24);"+nl;
        code +="      but.Location = new System.Drawing.Point(10,40);"+nl;
        code +="      but.Click += new System.EventHandler(sayHello);"+nl;
        code +="      this.Controls.Add(but);"+nl;
        code +="    }"+nl;
        code +=""+nl;
        code +="    void sayHello(System.Object sender, System.EventArgs e)"+nl;
        code +="    {"+nl;
        code +="      System.Windows.Forms.MessageBox"+
                  ".Show(\"Hello world ! \",\"Hi\");"+nl;
        code +="    }"+nl;
        code +=""+nl;
        code +="    public static void Main()"+nl;
        code +="    {"+nl;
        code +="      TestCL f=new TestCL();"+nl;
        code +="      f.ShowDialog();"+nl;
        code +="    }"+nl;
        code +="  }"+nl;
        code +="}"+nl;
        editor.SelectedText = code;
    }//end insertHelloWorldFormBlock_Click

    /// <summary>
    /// Empty hook for the Edit &gt; Advanced &gt; Format document item; a derived form overrides it
    /// to reformat the editor text.
    /// </summary>
    protected virtual void menuEditAdvancedFormatDocument_Click(object sender, System.EventArgs e)
    {
        
    }//end menuEditAdvancedFormatDocument_Click

    private void hrNew_Click(object sender, System.EventArgs e)
    {
    // Clears the editor with no prompt and without calling any Save handler, so unsaved text is
    // lost.
    editor.Text = "";
    }//end hrNew_Click

    private void menuEditSelectAll_Click(object sender, System.EventArgs e)
        {
            // Selects the editor's entire text so a following Cut or Copy acts on all of it.
            editor.SelectAll();
        }//end menuEditSelectAll_Click

  }//end GUI_base
}
