/*
 * Shows a list of device names given through setData and lets the user pick one; OK stores the
 * chosen list position in selectedDeviceIndx and closes with DialogResult.OK, while Cancel closes
 * with DialogResult.Cancel.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows.Forms;

namespace PELVONIX.GUI
{
    public class DeviceSelectionForm : Form
    {
        /// <summary>
        /// Set only by OK: -1 if no row was selected, and left unchanged (0 by default) on Cancel,
        /// so check DialogResult first.
        /// </summary>
        public Int32 selectedDeviceIndx;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button confirmDeviceChioceBtn;
        private ListBox deviceListBox;
        private System.Windows.Forms.Button cancelBtn;

        public DeviceSelectionForm()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Appends without clearing, so a second call lists every name twice and indices stop
        /// matching the passed list.
        /// </summary>
        public void setData(List<string> deviceList)
        {
            for (int i = 0; i < deviceList.Count; i++)
            {
                deviceListBox.Items.Add(deviceList[i]);
            }
        }
        private void cancelBtn_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void confirmDeviceChioceBtn_Click(object sender, EventArgs e)
        {
            this.selectedDeviceIndx = deviceListBox.SelectedIndex;
            this.Close();
        }

        #region Codice generato da Progettazione Windows Form

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.confirmDeviceChioceBtn = new System.Windows.Forms.Button();
            this.deviceListBox = new System.Windows.Forms.ListBox();
            this.cancelBtn = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // confirmDeviceChioceBtn
            // 
            this.confirmDeviceChioceBtn.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.confirmDeviceChioceBtn.Location = new System.Drawing.Point(149, 101);
            this.confirmDeviceChioceBtn.Name = "confirmDeviceChioceBtn";
            this.confirmDeviceChioceBtn.Size = new System.Drawing.Size(75, 23);
            this.confirmDeviceChioceBtn.TabIndex = 0;
            this.confirmDeviceChioceBtn.Text = "OK";
            this.confirmDeviceChioceBtn.UseVisualStyleBackColor = true;
            this.confirmDeviceChioceBtn.Click += new System.EventHandler(this.confirmDeviceChioceBtn_Click);
            // 
            // deviceListBox
            // 
            this.deviceListBox.FormattingEnabled = true;
            this.deviceListBox.Location = new System.Drawing.Point(3, 1);
            this.deviceListBox.Name = "deviceListBox";
            this.deviceListBox.Size = new System.Drawing.Size(221, 95);
            this.deviceListBox.TabIndex = 1;
            // 
            // cancelBtn
            // 
            this.cancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelBtn.Location = new System.Drawing.Point(68, 101);
            this.cancelBtn.Name = "cancelBtn";
            this.cancelBtn.Size = new System.Drawing.Size(75, 23);
            this.cancelBtn.TabIndex = 2;
            this.cancelBtn.Text = "Cancel";
            this.cancelBtn.UseVisualStyleBackColor = true;
            this.cancelBtn.Click += new System.EventHandler(this.cancelBtn_Click);
            // 
            // DeviceSelectionForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ClientSize = new System.Drawing.Size(228, 125);
            this.Controls.Add(this.cancelBtn);
            this.Controls.Add(this.deviceListBox);
            this.Controls.Add(this.confirmDeviceChioceBtn);
            this.Name = "DeviceSelectionForm";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Text = "DeviceSelectionForm";
            this.ResumeLayout(false);

        }

        #endregion
    }
}
