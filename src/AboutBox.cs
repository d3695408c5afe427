using System;
using System.Windows.Forms;

/// <summary>
/// Labels span the full 240-pixel width; AutoScroll covers screens shorter than 294 pixels.
/// </summary>
public class AboutBox : Form
{
    private Label label2;
    private Label label3;
    private Label label4;
    private Label label5;
    private PictureBox pictureBox_Icon;
    private Label label1;

    public AboutBox()
    {
        InitializeComponent();
    }

    private void InitializeComponent()
    {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AboutBox));
        label1 = new System.Windows.Forms.Label();
        label2 = new System.Windows.Forms.Label();
        label3 = new System.Windows.Forms.Label();
        label4 = new System.Windows.Forms.Label();
        label5 = new System.Windows.Forms.Label();
        pictureBox_Icon = new System.Windows.Forms.PictureBox();
        SuspendLayout();
        // 
        // label1
        // 
        label1.Location = new System.Drawing.Point(0, 77);
        label1.Name = "label1";
        label1.Size = new System.Drawing.Size(240, 20);
        label1.Text = "Win500 Remote Client ";
        label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        // 
        // label2
        // 
        label2.Location = new System.Drawing.Point(0, 97);
        label2.Name = "label2";
        label2.Size = new System.Drawing.Size(240, 20);
        label2.Text = "Pocket PC Edition";
        label2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        // 
        // label3
        // 
        label3.Location = new System.Drawing.Point(0, 131);
        label3.Name = "label3";
        label3.Size = new System.Drawing.Size(240, 20);
        label3.Text = "Version 1.05";
        label3.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        // 
        // label4
        // 
        label4.Location = new System.Drawing.Point(0, 165);
        label4.Name = "label4";
        label4.Size = new System.Drawing.Size(240, 20);
        label4.Text = "Copyright © 2009 Sample Author";
        label4.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        // 
        // label5
        // 
        label5.Location = new System.Drawing.Point(0, 185);
        label5.Name = "label5";
        label5.Size = new System.Drawing.Size(240, 20);
        label5.Text = "http://www.vendor.example";
        label5.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        // 
        // pictureBox_Icon
        // 
        pictureBox_Icon.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox_Icon.Image")));
        pictureBox_Icon.Location = new System.Drawing.Point(88, 4);
        pictureBox_Icon.Name = "pictureBox_Icon";
        pictureBox_Icon.Size = new System.Drawing.Size(64, 64);
        pictureBox_Icon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
        // 
        // AboutBox
        // 
        AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
        AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        AutoScroll = true;
        ClientSize = new System.Drawing.Size(240, 294);
        Controls.Add(pictureBox_Icon);
        Controls.Add(label5);
        Controls.Add(label4);
        Controls.Add(label3);
        Controls.Add(label2);
        Controls.Add(label1);
        Name = "AboutBox";
        Text = "Win500Client";
        ResumeLayout(false);
    }
}
