/*
 * Builds a small Windows Forms calculator and shows it as a modal dialog. Main creates the static
 * controls, lays them out in one column and wires the Calculate button to evalCallback. On each
 * click, evalCallback parses both operands as float, applies the chosen operation and writes the
 * result text into the read-only box. The static fields are how the handler reaches the controls,
 * so Main assigns them before the form opens.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace Calculator {
public class GUI
{
static TextBox val1=null;
static TextBox val2=null;
static TextBox result=null;
static ComboBox oper = null;
static void evalCallback(object sender, EventArgs e){
   MessageBox.Show("Launching \"evaluation... Click OK","Information");
   float num1,num2;
   // If either operand fails to parse, such as empty or non-numeric text, an error box appears and
   // the method returns, leaving the previous result in place.
   try{
    num1 = float.Parse(val1.Text);
    num2 = float.Parse(val2.Text);
   }
   catch (Exception ex){
    MessageBox.Show("Please enter numeric data","Error");
    return;
   }
   
   // Subtraction is matched by its displayed text and the others by position, so the items added
   // in Main must stay in the order +, -, *, /, %.
   if (oper.SelectedIndex ==0) result.Text =""+(num1+num2);

   if (oper.Text =="-")  {result.Text =""+(num1-num2);}

   if (oper.SelectedIndex ==2) {result.Text =""+(num1*num2);} 

   // Float division by zero gives infinity or NaN rather than throwing.
   if (oper.SelectedIndex ==3) {result.Text =""+(num1/num2);}

   // Only index 4, the remainder, passes this range: 7 and 2 give "1".
   if (oper.SelectedIndex >3 && oper.SelectedIndex< 5) {result.Text =""+(num1%num2);}
}

void test() {
	toto();
}

void toto() {
}

public static void Main()
{
  val1=new TextBox();
  val2=new TextBox();
  result=new TextBox();
  oper = new ComboBox();
  
  GUI g = new GUI();
  g.test();
  
  Label labelofval1 = new Label();
  labelofval1.Location =new Point(2,2);
  labelofval1.Size = new Size(110,24);
  labelofval1.Text = "First operand ";
  val1.Location =new Point(112,2);
  val1.Size = new Size(70,24);
  val1.Text ="0";

  Label labelofval2 = new Label();
  labelofval2.Location = new Point(2,32);
  labelofval2.Size = new Size(110,24);
  labelofval2.Text = "Second operand ";
  val2.Location = new Point(112,32);
  val2.Size = new Size(72,24);
  val2.Text ="0";

  Label labelofoper = new Label();
  labelofoper.Location = new Point(2,62);
  labelofoper.Size = new Size(110,24);
  labelofoper.Text = "Choose operation ";

  oper.Location = new Point(112,62);
  oper.Size = new Size(72,24);
  oper.Items.Add("+");
  oper.Items.Add("-");
  oper.Items.Add("*");
  oper.Items.Add("/");
  oper.Items.Add("%");
  oper.Text = "+";


  Button evalButton = new Button();
  evalButton.Location = new Point(2,92);
  evalButton.Size = new Size(182,24);
  evalButton.Text ="Calculate";
  evalButton.Click += new EventHandler(evalCallback);
  
  result.Location = new Point(2,122);
  result.Size = new Size(182,24);
  result.ReadOnly = true;
  result.Text="";

  Form calcForm = new Form();
  calcForm.Size =new Size(320,214);
  calcForm.Text="Calculator";
  calcForm.Controls.Add(labelofval1);
  calcForm.Controls.Add(labelofval2);
  calcForm.Controls.Add(labelofoper);
  calcForm.Controls.Add(val1);
  calcForm.Controls.Add(val2);
  calcForm.Controls.Add(oper);
  calcForm.Controls.Add(evalButton);
  calcForm.Controls.Add(result);

  // ShowDialog blocks until the window closes, so Main returns only then.
  calcForm.ShowDialog();
}
}//end of GUI class

}//end of namespace 
