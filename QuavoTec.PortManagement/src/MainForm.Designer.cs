using System;

namespace QuavoTec.PortManagement
{
    partial class MainForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.faylToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.miExit = new System.Windows.Forms.ToolStripMenuItem();
            this.istifadəçiPortlarıToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.siyahıToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.miSearch = new System.Windows.Forms.ToolStripMenuItem();
            this.topluYeniToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.miRemovePort = new System.Windows.Forms.ToolStripMenuItem();
            this.miPrintList = new System.Windows.Forms.ToolStripMenuItem();
            this.köməkToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.miAbout = new System.Windows.Forms.ToolStripMenuItem();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.panel1 = new System.Windows.Forms.Panel();
            this.ucUsersPorts1 = new QuavoTec.PortManagement.UCUsersPorts();
            this.sbShowList = new System.Windows.Forms.ToolStripButton();
            this.sbSearch = new System.Windows.Forms.ToolStripButton();
            this.sbDefinePortForUser = new System.Windows.Forms.ToolStripButton();
            this.sbAddPorts = new System.Windows.Forms.ToolStripButton();
            this.sbDeletePort = new System.Windows.Forms.ToolStripButton();
            this.sbPrintList = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.toolstrip = new System.Windows.Forms.ToolStrip();
            this.sbAbout = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.sbExit = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.menuStrip1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.toolstrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.faylToolStripMenuItem,
            this.istifadəçiPortlarıToolStripMenuItem,
            this.köməkToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(867, 24);
            this.menuStrip1.TabIndex = 0;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // faylToolStripMenuItem
            // 
            this.faylToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miExit});
            this.faylToolStripMenuItem.Name = "faylToolStripMenuItem";
            this.faylToolStripMenuItem.Size = new System.Drawing.Size(40, 20);
            this.faylToolStripMenuItem.Text = "Fayl";
            // 
            // miExit
            // 
            this.miExit.Image = ((System.Drawing.Image)(resources.GetObject("miExit.Image")));
            this.miExit.Name = "miExit";
            this.miExit.Size = new System.Drawing.Size(98, 22);
            this.miExit.Text = "Çıxış";
            this.miExit.Click += new System.EventHandler(this.miExit_Click);
            // 
            // istifadəçiPortlarıToolStripMenuItem
            // 
            this.istifadəçiPortlarıToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.siyahıToolStripMenuItem,
            this.miSearch,
            this.topluYeniToolStripMenuItem,
            this.miRemovePort,
            this.miPrintList});
            this.istifadəçiPortlarıToolStripMenuItem.Name = "istifadəçiPortlarıToolStripMenuItem";
            this.istifadəçiPortlarıToolStripMenuItem.Size = new System.Drawing.Size(107, 20);
            this.istifadəçiPortlarıToolStripMenuItem.Text = "İstifadəçi portları";
            // 
            // siyahıToolStripMenuItem
            // 
            this.siyahıToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("siyahıToolStripMenuItem.Image")));
            this.siyahıToolStripMenuItem.Name = "siyahıToolStripMenuItem";
            this.siyahıToolStripMenuItem.Size = new System.Drawing.Size(173, 22);
            this.siyahıToolStripMenuItem.Text = "Siyahını göstər";
            this.siyahıToolStripMenuItem.Click += new System.EventHandler(this.siyahıToolStripMenuItem_Click);
            // 
            // miSearch
            // 
            this.miSearch.Image = ((System.Drawing.Image)(resources.GetObject("miSearch.Image")));
            this.miSearch.Name = "miSearch";
            this.miSearch.Size = new System.Drawing.Size(173, 22);
            this.miSearch.Text = "Axtarış";
            this.miSearch.Click += new System.EventHandler(this.miSearch_Click);
            // 
            // topluYeniToolStripMenuItem
            // 
            this.topluYeniToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("topluYeniToolStripMenuItem.Image")));
            this.topluYeniToolStripMenuItem.Name = "topluYeniToolStripMenuItem";
            this.topluYeniToolStripMenuItem.Size = new System.Drawing.Size(173, 22);
            this.topluYeniToolStripMenuItem.Text = "Port təyin etmək";
            this.topluYeniToolStripMenuItem.Click += new System.EventHandler(this.topluYeniToolStripMenuItem_Click);
            // 
            // miRemovePort
            // 
            this.miRemovePort.Image = ((System.Drawing.Image)(resources.GetObject("miRemovePort.Image")));
            this.miRemovePort.Name = "miRemovePort";
            this.miRemovePort.Size = new System.Drawing.Size(173, 22);
            this.miRemovePort.Text = "Portu ləğv etmək";
            this.miRemovePort.Click += new System.EventHandler(this.miRemovePort_Click);
            // 
            // miPrintList
            // 
            this.miPrintList.Image = ((System.Drawing.Image)(resources.GetObject("miPrintList.Image")));
            this.miPrintList.Name = "miPrintList";
            this.miPrintList.Size = new System.Drawing.Size(173, 22);
            this.miPrintList.Text = "Siyahını çap etmək";
            this.miPrintList.Click += new System.EventHandler(this.miPrintList_Click);
            // 
            // köməkToolStripMenuItem
            // 
            this.köməkToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miAbout});
            this.köməkToolStripMenuItem.Name = "köməkToolStripMenuItem";
            this.köməkToolStripMenuItem.Size = new System.Drawing.Size(56, 20);
            this.köməkToolStripMenuItem.Text = "Kömək";
            // 
            // miAbout
            // 
            this.miAbout.Image = ((System.Drawing.Image)(resources.GetObject("miAbout.Image")));
            this.miAbout.Name = "miAbout";
            this.miAbout.Size = new System.Drawing.Size(173, 22);
            this.miAbout.Text = "Proqram haqqında";
            this.miAbout.Click += new System.EventHandler(this.miAbout_Click);
            // 
            // statusStrip1
            // 
            this.statusStrip1.Location = new System.Drawing.Point(0, 389);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(867, 22);
            this.statusStrip1.TabIndex = 3;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.ucUsersPorts1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 78);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(867, 311);
            this.panel1.TabIndex = 8;
            // 
            // ucUsersPorts1
            // 
            this.ucUsersPorts1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ucUsersPorts1.Location = new System.Drawing.Point(0, 0);
            this.ucUsersPorts1.Name = "ucUsersPorts1";
            this.ucUsersPorts1.Size = new System.Drawing.Size(867, 311);
            this.ucUsersPorts1.TabIndex = 3;
            // 
            // sbShowList
            // 
            this.sbShowList.Image = ((System.Drawing.Image)(resources.GetObject("sbShowList.Image")));
            this.sbShowList.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.sbShowList.Name = "sbShowList";
            this.sbShowList.Size = new System.Drawing.Size(88, 51);
            this.sbShowList.Text = "Siyahını göstər";
            this.sbShowList.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.sbShowList.ToolTipText = "İstifadəçilər üzrə portların siyahısı";
            this.sbShowList.Click += new System.EventHandler(this.sbShowList_Click);
            // 
            // sbSearch
            // 
            this.sbSearch.Image = ((System.Drawing.Image)(resources.GetObject("sbSearch.Image")));
            this.sbSearch.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.sbSearch.Name = "sbSearch";
            this.sbSearch.Size = new System.Drawing.Size(82, 51);
            this.sbSearch.Text = "      Axtarış      ";
            this.sbSearch.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.sbSearch.ToolTipText = "Axtarış";
            this.sbSearch.Click += new System.EventHandler(this.sbSearch_Click);
            // 
            // sbDefinePortForUser
            // 
            this.sbDefinePortForUser.Image = ((System.Drawing.Image)(resources.GetObject("sbDefinePortForUser.Image")));
            this.sbDefinePortForUser.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.sbDefinePortForUser.Name = "sbDefinePortForUser";
            this.sbDefinePortForUser.Size = new System.Drawing.Size(72, 51);
            this.sbDefinePortForUser.Text = "Port açmaq";
            this.sbDefinePortForUser.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.sbDefinePortForUser.Visible = false;
            // 
            // sbAddPorts
            // 
            this.sbAddPorts.Image = ((System.Drawing.Image)(resources.GetObject("sbAddPorts.Image")));
            this.sbAddPorts.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.sbAddPorts.Name = "sbAddPorts";
            this.sbAddPorts.Size = new System.Drawing.Size(98, 51);
            this.sbAddPorts.Text = "Port təyin etmək";
            this.sbAddPorts.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.sbAddPorts.ToolTipText = "Port təyin edilməyən bütün istifadəçilər üçün port təyin etmək";
            this.sbAddPorts.Click += new System.EventHandler(this.sbAddPorts_Click);
            // 
            // sbDeletePort
            // 
            this.sbDeletePort.Image = ((System.Drawing.Image)(resources.GetObject("sbDeletePort.Image")));
            this.sbDeletePort.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.sbDeletePort.Name = "sbDeletePort";
            this.sbDeletePort.Size = new System.Drawing.Size(101, 51);
            this.sbDeletePort.Text = "Portu ləğv etmək";
            this.sbDeletePort.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.sbDeletePort.ToolTipText = "Portu ləğv etmək";
            this.sbDeletePort.Click += new System.EventHandler(this.sbDeletePort_Click);
            // 
            // sbPrintList
            // 
            this.sbPrintList.Image = ((System.Drawing.Image)(resources.GetObject("sbPrintList.Image")));
            this.sbPrintList.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.sbPrintList.Name = "sbPrintList";
            this.sbPrintList.Size = new System.Drawing.Size(110, 51);
            this.sbPrintList.Text = "Siyahını çap etmək";
            this.sbPrintList.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.sbPrintList.Click += new System.EventHandler(this.sbPrintList_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(6, 54);
            // 
            // toolstrip
            // 
            this.toolstrip.ImageScalingSize = new System.Drawing.Size(32, 32);
            this.toolstrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.sbShowList,
            this.sbSearch,
            this.sbAddPorts,
            this.sbDefinePortForUser,
            this.sbDeletePort,
            this.sbPrintList,
            this.toolStripSeparator3,
            this.sbAbout,
            this.toolStripSeparator1,
            this.sbExit,
            this.toolStripSeparator2});
            this.toolstrip.Location = new System.Drawing.Point(0, 24);
            this.toolstrip.Name = "toolstrip";
            this.toolstrip.Size = new System.Drawing.Size(867, 54);
            this.toolstrip.TabIndex = 7;
            this.toolstrip.Text = "toolStrip2";
            // 
            // sbAbout
            // 
            this.sbAbout.Image = ((System.Drawing.Image)(resources.GetObject("sbAbout.Image")));
            this.sbAbout.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.sbAbout.Name = "sbAbout";
            this.sbAbout.Size = new System.Drawing.Size(110, 51);
            this.sbAbout.Text = "Proqram haqqında";
            this.sbAbout.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.sbAbout.Click += new System.EventHandler(this.sbAbout_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 54);
            // 
            // sbExit
            // 
            this.sbExit.Image = ((System.Drawing.Image)(resources.GetObject("sbExit.Image")));
            this.sbExit.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.sbExit.Name = "sbExit";
            this.sbExit.Size = new System.Drawing.Size(77, 51);
            this.sbExit.Text = "       Çıxış       ";
            this.sbExit.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.sbExit.Click += new System.EventHandler(this.sbExit_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 54);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(867, 411);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.toolstrip);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.menuStrip1);
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "MainForm";
            this.Text = "Port management";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.toolstrip.ResumeLayout(false);
            this.toolstrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem istifadəçiPortlarıToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem siyahıToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem miSearch;
        private System.Windows.Forms.ToolStripMenuItem topluYeniToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem miRemovePort;
        private System.Windows.Forms.ToolStripMenuItem miPrintList;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.Panel panel1;
        private UCUsersPorts ucUsersPorts1;
        private System.Windows.Forms.ToolStripButton sbShowList;
        private System.Windows.Forms.ToolStripButton sbSearch;
        private System.Windows.Forms.ToolStripButton sbDefinePortForUser;
        private System.Windows.Forms.ToolStripButton sbAddPorts;
        private System.Windows.Forms.ToolStripButton sbDeletePort;
        private System.Windows.Forms.ToolStripButton sbPrintList;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStrip toolstrip;
        private System.Windows.Forms.ToolStripButton sbAbout;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripButton sbExit;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripMenuItem faylToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem miExit;
        private System.Windows.Forms.ToolStripMenuItem köməkToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem miAbout;
    }
}
