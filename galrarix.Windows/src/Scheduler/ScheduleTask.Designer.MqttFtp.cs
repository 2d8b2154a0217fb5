using System.ComponentModel;

namespace galrarix.Windows.Scheduler;

public partial class ScheduleTask
{
    private void InitializeComponentPart11()
    {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ScheduleTask));
        this.txActionWebhookURL.TabIndex = 121;
        this.txActionWebhookURL.TextChanged += new System.EventHandler(this.txActionWebhookURL_TextChanged);
        //
        // tabActionMqttServer
        //
        this.tabActionMqttServer.AccessibleDescription = "MqttServer";
        this.tabActionMqttServer.Controls.Add(this.ckActionMqttServerClearHistory);
        this.tabActionMqttServer.Controls.Add(this.gpActionMqttServerRequireSignOn);
        this.tabActionMqttServer.Controls.Add(this.label126);
        this.tabActionMqttServer.Controls.Add(this.txActionMqttServerConnectionTimeout);
        this.tabActionMqttServer.Controls.Add(this.ckActionMqttServerRequireSignOn);
        this.tabActionMqttServer.Controls.Add(this.label125);
        this.tabActionMqttServer.Controls.Add(this.txActionMqttServerConnectionBacklog);
        this.tabActionMqttServer.Controls.Add(this.label124);
        this.tabActionMqttServer.Controls.Add(this.txActionMqttServerCommsPort);
        this.tabActionMqttServer.Controls.Add(this.cbActionMqttServerCommsProtocol);
        this.tabActionMqttServer.Controls.Add(this.label123);
        this.tabActionMqttServer.Controls.Add(this.label122);
        this.tabActionMqttServer.Controls.Add(this.txActionMqttServiceCode);
        this.tabActionMqttServer.Location = new System.Drawing.Point(4, 25);
        this.tabActionMqttServer.Margin = new System.Windows.Forms.Padding(2);
        this.tabActionMqttServer.Name = "tabActionMqttServer";
        this.tabActionMqttServer.Size = new System.Drawing.Size(950, 448);
        this.tabActionMqttServer.TabIndex = 23;
        this.tabActionMqttServer.Text = "MQTT Server";
        this.tabActionMqttServer.UseVisualStyleBackColor = true;
        //
        // ckActionMqttServerClearHistory
        //
        this.ckActionMqttServerClearHistory.AccessibleDescription = "HistoryClear";
        this.ckActionMqttServerClearHistory.AutoSize = true;
        this.ckActionMqttServerClearHistory.Location = new System.Drawing.Point(15, 379);
        this.ckActionMqttServerClearHistory.Margin = new System.Windows.Forms.Padding(2);
        this.ckActionMqttServerClearHistory.Name = "ckActionMqttServerClearHistory";
        this.ckActionMqttServerClearHistory.Size = new System.Drawing.Size(115, 21);
        this.ckActionMqttServerClearHistory.TabIndex = 141;
        this.ckActionMqttServerClearHistory.Text = "Clear  History";
        this.toolTip1.SetToolTip(this.ckActionMqttServerClearHistory, "Clear all retained messages on startup.");
        this.ckActionMqttServerClearHistory.UseVisualStyleBackColor = true;
        this.ckActionMqttServerClearHistory.CheckedChanged += new System.EventHandler(this.ckActionMqttServerClearHistory_CheckedChanged);
        //
        // gpActionMqttServerRequireSignOn
        //
        this.gpActionMqttServerRequireSignOn.AccessibleDescription = "SecurityAuthentication";
        this.gpActionMqttServerRequireSignOn.Controls.Add(this.label128);
        this.gpActionMqttServerRequireSignOn.Controls.Add(this.label127);
        this.gpActionMqttServerRequireSignOn.Controls.Add(this.txActionMqttServerRequireSignOnUseSpecifyUserPassword);
        this.gpActionMqttServerRequireSignOn.Controls.Add(this.txActionMqttServerRequireSignOnUseSpecifyUserName);
        this.gpActionMqttServerRequireSignOn.Controls.Add(this.ckActionMqttServerRequireSignOnUseSpecify);
        this.gpActionMqttServerRequireSignOn.Controls.Add(this.ckActionMqttServerRequireSignOnUseSiteSetup);
        this.gpActionMqttServerRequireSignOn.Location = new System.Drawing.Point(40, 167);
        this.gpActionMqttServerRequireSignOn.Margin = new System.Windows.Forms.Padding(2);
        this.gpActionMqttServerRequireSignOn.Name = "gpActionMqttServerRequireSignOn";
        this.gpActionMqttServerRequireSignOn.Padding = new System.Windows.Forms.Padding(2);
        this.gpActionMqttServerRequireSignOn.Size = new System.Drawing.Size(559, 193);
        this.gpActionMqttServerRequireSignOn.TabIndex = 140;
        this.gpActionMqttServerRequireSignOn.TabStop = false;
        this.gpActionMqttServerRequireSignOn.Text = "Authentication";
        //
        // label128
        //
        this.label128.AccessibleDescription = "Password";
        this.label128.AutoSize = true;
        this.label128.Location = new System.Drawing.Point(129, 134);
        this.label128.Name = "label128";
        this.label128.Size = new System.Drawing.Size(69, 17);
        this.label128.TabIndex = 142;
        this.label128.Text = "Password";
        //
        // label127
        //
        this.label127.AccessibleDescription = "UserName";
        this.label127.AutoSize = true;
        this.label127.Location = new System.Drawing.Point(129, 85);
        this.label127.Name = "label127";
        this.label127.Size = new System.Drawing.Size(79, 17);
        this.label127.TabIndex = 141;
        this.label127.Text = "User Name";
        //
        // txActionMqttServerRequireSignOnUseSpecifyUserPassword
        //
        this.txActionMqttServerRequireSignOnUseSpecifyUserPassword.Location = new System.Drawing.Point(130, 155);
        this.txActionMqttServerRequireSignOnUseSpecifyUserPassword.MaxLength = 100;
        this.txActionMqttServerRequireSignOnUseSpecifyUserPassword.Name = "txActionMqttServerRequireSignOnUseSpecifyUserPassword";
        this.txActionMqttServerRequireSignOnUseSpecifyUserPassword.PasswordChar = '*';
        this.txActionMqttServerRequireSignOnUseSpecifyUserPassword.Size = new System.Drawing.Size(147, 22);
        this.txActionMqttServerRequireSignOnUseSpecifyUserPassword.TabIndex = 140;
        this.txActionMqttServerRequireSignOnUseSpecifyUserPassword.TextChanged += new System.EventHandler(this.txActionMqttServerRequireSignOnUseSpecifyUserPassword_TextChanged);
        //
        // txActionMqttServerRequireSignOnUseSpecifyUserName
        //
        this.txActionMqttServerRequireSignOnUseSpecifyUserName.Location = new System.Drawing.Point(130, 106);
        this.txActionMqttServerRequireSignOnUseSpecifyUserName.MaxLength = 100;
        this.txActionMqttServerRequireSignOnUseSpecifyUserName.Name = "txActionMqttServerRequireSignOnUseSpecifyUserName";
        this.txActionMqttServerRequireSignOnUseSpecifyUserName.Size = new System.Drawing.Size(256, 22);
        this.txActionMqttServerRequireSignOnUseSpecifyUserName.TabIndex = 139;
        this.txActionMqttServerRequireSignOnUseSpecifyUserName.TextChanged += new System.EventHandler(this.txActionMqttServerRequireSignOnUseSpecifyUserName_TextChanged);
        //
        // ckActionMqttServerRequireSignOnUseSpecify
        //
        this.ckActionMqttServerRequireSignOnUseSpecify.AccessibleDescription = "Specify";
        this.ckActionMqttServerRequireSignOnUseSpecify.AutoSize = true;
        this.ckActionMqttServerRequireSignOnUseSpecify.Location = new System.Drawing.Point(30, 62);
        this.ckActionMqttServerRequireSignOnUseSpecify.Margin = new System.Windows.Forms.Padding(2);
        this.ckActionMqttServerRequireSignOnUseSpecify.Name = "ckActionMqttServerRequireSignOnUseSpecify";
        this.ckActionMqttServerRequireSignOnUseSpecify.Size = new System.Drawing.Size(76, 21);
        this.ckActionMqttServerRequireSignOnUseSpecify.TabIndex = 138;
        this.ckActionMqttServerRequireSignOnUseSpecify.Text = "Specify";
        this.toolTip1.SetToolTip(this.ckActionMqttServerRequireSignOnUseSpecify, "Define a fixed user name and password");
        this.ckActionMqttServerRequireSignOnUseSpecify.UseVisualStyleBackColor = true;
        this.ckActionMqttServerRequireSignOnUseSpecify.CheckedChanged += new System.EventHandler(this.ckActionMqttServerRequireSignOnUseSpecify_CheckedChanged);
        //
        // ckActionMqttServerRequireSignOnUseSiteSetup
        //
        this.ckActionMqttServerRequireSignOnUseSiteSetup.AccessibleDescription = "SiteSetupUsers";
        this.ckActionMqttServerRequireSignOnUseSiteSetup.AutoSize = true;
        this.ckActionMqttServerRequireSignOnUseSiteSetup.Location = new System.Drawing.Point(30, 32);
        this.ckActionMqttServerRequireSignOnUseSiteSetup.Margin = new System.Windows.Forms.Padding(2);
        this.ckActionMqttServerRequireSignOnUseSiteSetup.Name = "ckActionMqttServerRequireSignOnUseSiteSetup";
        this.ckActionMqttServerRequireSignOnUseSiteSetup.Size = new System.Drawing.Size(145, 21);
        this.ckActionMqttServerRequireSignOnUseSiteSetup.TabIndex = 137;
        this.ckActionMqttServerRequireSignOnUseSiteSetup.Text = "Site Setup - Users";
        this.toolTip1.SetToolTip(this.ckActionMqttServerRequireSignOnUseSiteSetup, "Must be a valid Site Setup user and password account");
        this.ckActionMqttServerRequireSignOnUseSiteSetup.UseVisualStyleBackColor = true;
        this.ckActionMqttServerRequireSignOnUseSiteSetup.CheckedChanged += new System.EventHandler(this.ckActionMqttServerRequireSignOnUseSiteSetup_CheckedChanged);
        //
        // label126
        //
        this.label126.AccessibleDescription = "ConnectionTimeout";
        this.label126.AutoSize = true;
        this.label126.Location = new System.Drawing.Point(321, 79);
        this.label126.Name = "label126";
        this.label126.Size = new System.Drawing.Size(134, 17);
        this.label126.TabIndex = 139;
        this.label126.Text = "Connection Timeout";
        this.toolTip1.SetToolTip(this.label126, "Enter milliseconds the default is 10000\r\n\r\nfor 15 seconds enter 15000\r\n");
        //
        // txActionMqttServerConnectionTimeout
        //
        this.txActionMqttServerConnectionTimeout.Location = new System.Drawing.Point(326, 99);
        this.txActionMqttServerConnectionTimeout.MaxLength = 100;
        this.txActionMqttServerConnectionTimeout.Name = "txActionMqttServerConnectionTimeout";
        this.txActionMqttServerConnectionTimeout.Size = new System.Drawing.Size(74, 22);
        this.txActionMqttServerConnectionTimeout.TabIndex = 138;
        this.txActionMqttServerConnectionTimeout.TextChanged += new System.EventHandler(this.txActionMqttServerConnectionTimeout_TextChanged);
        //
        // ckActionMqttServerRequireSignOn
        //
        this.ckActionMqttServerRequireSignOn.AccessibleDescription = "SecurityUserAuthenticationReq";
        this.ckActionMqttServerRequireSignOn.AutoSize = true;
        this.ckActionMqttServerRequireSignOn.Location = new System.Drawing.Point(15, 142);
        this.ckActionMqttServerRequireSignOn.Margin = new System.Windows.Forms.Padding(2);
        this.ckActionMqttServerRequireSignOn.Name = "ckActionMqttServerRequireSignOn";
        this.ckActionMqttServerRequireSignOn.Size = new System.Drawing.Size(220, 21);
        this.ckActionMqttServerRequireSignOn.TabIndex = 136;
        this.ckActionMqttServerRequireSignOn.Text = "User Authentication  Required";
        this.toolTip1.SetToolTip(this.ckActionMqttServerRequireSignOn, "When enabled only Clients that provide a validate user name and password will be able to connect.");
        this.ckActionMqttServerRequireSignOn.UseVisualStyleBackColor = true;
        this.ckActionMqttServerRequireSignOn.CheckedChanged += new System.EventHandler(this.ckActionMqttServerRequireSignOn_CheckedChanged);
        //
        // label125
        //
        this.label125.AccessibleDescription = "ConnectionBacklog";
        this.label125.AutoSize = true;
        this.label125.Location = new System.Drawing.Point(522, 79);
        this.label125.Name = "label125";
        this.label125.Size = new System.Drawing.Size(133, 17);
        this.label125.TabIndex = 135;
        this.label125.Text = "Connection Backlog";
        this.toolTip1.SetToolTip(this.label125, resources.GetString("label125.ToolTip"));
        //
        // txActionMqttServerConnectionBacklog
        //
        this.txActionMqttServerConnectionBacklog.Location = new System.Drawing.Point(525, 99);
        this.txActionMqttServerConnectionBacklog.MaxLength = 100;
        this.txActionMqttServerConnectionBacklog.Name = "txActionMqttServerConnectionBacklog";
        this.txActionMqttServerConnectionBacklog.Size = new System.Drawing.Size(74, 22);
        this.txActionMqttServerConnectionBacklog.TabIndex = 134;
        this.txActionMqttServerConnectionBacklog.TextChanged += new System.EventHandler(this.txActionMqttServerConnectionBacklog_TextChanged);
        //
        // label124
        //
        this.label124.AccessibleDescription = "CommunicationPortNo";
        this.label124.AutoSize = true;
        this.label124.Location = new System.Drawing.Point(182, 77);
        this.label124.Name = "label124";
        this.label124.Size = new System.Drawing.Size(56, 17);
        this.label124.TabIndex = 133;
        this.label124.Text = "Port No";
        this.toolTip1.SetToolTip(this.label124, "The default port is 1883 when left blank\r\n");
        //
        // txActionMqttServerCommsPort
        //
        this.txActionMqttServerCommsPort.Location = new System.Drawing.Point(187, 97);
        this.txActionMqttServerCommsPort.MaxLength = 100;
        this.txActionMqttServerCommsPort.Name = "txActionMqttServerCommsPort";
        this.txActionMqttServerCommsPort.Size = new System.Drawing.Size(74, 22);
        this.txActionMqttServerCommsPort.TabIndex = 132;
        this.txActionMqttServerCommsPort.TextChanged += new System.EventHandler(this.txActionMqttServerCommsPort_TextChanged);
        //
        // cbActionMqttServerCommsProtocol
        //
        this.cbActionMqttServerCommsProtocol.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.cbActionMqttServerCommsProtocol.FormattingEnabled = true;
        this.cbActionMqttServerCommsProtocol.Items.AddRange(new object[] {
            "TCP Sockets",
            "Web Sockets"});
        this.cbActionMqttServerCommsProtocol.Location = new System.Drawing.Point(15, 97);
        this.cbActionMqttServerCommsProtocol.Margin = new System.Windows.Forms.Padding(2);
        this.cbActionMqttServerCommsProtocol.Name = "cbActionMqttServerCommsProtocol";
        this.cbActionMqttServerCommsProtocol.Size = new System.Drawing.Size(146, 24);
        this.cbActionMqttServerCommsProtocol.TabIndex = 131;
        this.cbActionMqttServerCommsProtocol.SelectedIndexChanged += new System.EventHandler(this.cbActionMqttServerCommsProtocol_SelectedIndexChanged);
        //
        // label123
        //
        this.label123.AccessibleDescription = "CommunicationProtocol";
        this.label123.AutoSize = true;
        this.label123.Location = new System.Drawing.Point(12, 77);
        this.label123.Name = "label123";
        this.label123.Size = new System.Drawing.Size(60, 17);
        this.label123.TabIndex = 130;
        this.label123.Text = "Protocol";
        //
        // label122
        //
        this.label122.AccessibleDescription = "ServiceCode";
        this.label122.AutoSize = true;
        this.label122.Location = new System.Drawing.Point(12, 17);
        this.label122.Name = "label122";
        this.label122.Size = new System.Drawing.Size(92, 17);
        this.label122.TabIndex = 3;
        this.label122.Text = "Service Code";
        this.toolTip1.SetToolTip(this.label122, resources.GetString("label122.ToolTip"));
        //
        // txActionMqttServiceCode
        //
        this.txActionMqttServiceCode.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right));
        this.txActionMqttServiceCode.Location = new System.Drawing.Point(12, 38);
        this.txActionMqttServiceCode.MaxLength = 100;
        this.txActionMqttServiceCode.Name = "txActionMqttServiceCode";
        this.txActionMqttServiceCode.Size = new System.Drawing.Size(147, 22);
        this.txActionMqttServiceCode.TabIndex = 2;
        this.txActionMqttServiceCode.TextChanged += new System.EventHandler(this.txActionMqttServiceCode_TextChanged);
        //
        // tabActionMqttClient
        //
        this.tabActionMqttClient.AccessibleDescription = "MqttClient";
        this.tabActionMqttClient.Controls.Add(this.cbActionMqttClientQOS);
        this.tabActionMqttClient.Controls.Add(this.ckActionMqttClientRetain);
        this.tabActionMqttClient.Controls.Add(this.btActionMqttClientIdLookup);
        this.tabActionMqttClient.Controls.Add(this.label136);
        this.tabActionMqttClient.Controls.Add(this.txActionMqttClientId);
        this.tabActionMqttClient.Controls.Add(this.btActionMqttClientContentLookup);
        this.tabActionMqttClient.Controls.Add(this.label135);
        this.tabActionMqttClient.Controls.Add(this.txActionMqttClientContent);
        this.tabActionMqttClient.Controls.Add(this.btActionMqttClientContentLookup2);
        this.tabActionMqttClient.Controls.Add(this.btActionMqttClientTopicLookup);
        this.tabActionMqttClient.Controls.Add(this.btActionMqttClientUrlLookup);
        this.tabActionMqttClient.Controls.Add(this.groupBox10);
        this.tabActionMqttClient.Controls.Add(this.txActionMqttClientTopic);
        this.tabActionMqttClient.Controls.Add(this.label138);
        this.tabActionMqttClient.Controls.Add(this.txActionMqttClientUrl);
        this.tabActionMqttClient.Controls.Add(this.label137);
        this.tabActionMqttClient.Controls.Add(this.label134);
        this.tabActionMqttClient.Controls.Add(this.txActionMqttClientTimeout);
        this.tabActionMqttClient.Location = new System.Drawing.Point(4, 25);
        this.tabActionMqttClient.Margin = new System.Windows.Forms.Padding(2);
        this.tabActionMqttClient.Name = "tabActionMqttClient";
        this.tabActionMqttClient.Padding = new System.Windows.Forms.Padding(2);
        this.tabActionMqttClient.Size = new System.Drawing.Size(950, 448);
        this.tabActionMqttClient.TabIndex = 26;
        this.tabActionMqttClient.Text = "MQTT Client";
        this.tabActionMqttClient.UseVisualStyleBackColor = true;
        //
        // cbActionMqttClientQOS
        //
        this.cbActionMqttClientQOS.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
        this.cbActionMqttClientQOS.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.cbActionMqttClientQOS.FormattingEnabled = true;
        this.cbActionMqttClientQOS.Items.AddRange(new object[] {
            "Jalranex/1",
            "Jalranex/2",
            "Finance/Sales",
            "Finance/Purchases",
            "Finance/Accounts",
            "Group/Division/Department",
            "Building/Floor/Room/Temperature",
            "Building/Floor/Room/Beds",
            "Building/Floor/Room/Lights",
            ""});
        this.cbActionMqttClientQOS.Location = new System.Drawing.Point(703, 132);
        this.cbActionMqttClientQOS.Margin = new System.Windows.Forms.Padding(2);
        this.cbActionMqttClientQOS.Name = "cbActionMqttClientQOS";
        this.cbActionMqttClientQOS.Size = new System.Drawing.Size(189, 24);
        this.cbActionMqttClientQOS.TabIndex = 161;
        this.toolTip1.SetToolTip(this.cbActionMqttClientQOS, "The Quality of Service (QoS) level is an agreement between the sender of a message \r\nand the receiver of a message that defines the guarantee of delivery for a specifi" +
        "c message");
        this.cbActionMqttClientQOS.SelectedIndexChanged += new System.EventHandler(this.cbActionMqttClientQOS_SelectedIndexChanged);
        //
        // ckActionMqttClientRetain
        //
        this.ckActionMqttClientRetain.AccessibleDescription = "DataRetain";
        this.ckActionMqttClientRetain.AutoSize = true;
        this.ckActionMqttClientRetain.Location = new System.Drawing.Point(553, 137);
        this.ckActionMqttClientRetain.Margin = new System.Windows.Forms.Padding(2);
        this.ckActionMqttClientRetain.Name = "ckActionMqttClientRetain";
        this.ckActionMqttClientRetain.Size = new System.Drawing.Size(71, 21);
        this.ckActionMqttClientRetain.TabIndex = 160;
        this.ckActionMqttClientRetain.Text = "Retain";
        this.toolTip1.SetToolTip(this.ckActionMqttClientRetain, "When checked the data will be retained on the Server until a new message with the" +
        " same topic is received.");
        this.ckActionMqttClientRetain.UseVisualStyleBackColor = true;
        this.ckActionMqttClientRetain.CheckedChanged += new System.EventHandler(this.ckActionMqttClientRetain_CheckedChanged);
        //
        // btActionMqttClientIdLookup
        //
        this.btActionMqttClientIdLookup.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.btActionMqttClientIdLookup.Location = new System.Drawing.Point(322, 147);
        this.btActionMqttClientIdLookup.Name = "btActionMqttClientIdLookup";
        this.btActionMqttClientIdLookup.Size = new System.Drawing.Size(37, 22);
        this.btActionMqttClientIdLookup.TabIndex = 159;
        this.btActionMqttClientIdLookup.Text = "...";
        this.btActionMqttClientIdLookup.UseVisualStyleBackColor = true;
        this.btActionMqttClientIdLookup.Click += new System.EventHandler(this.btActionMqttClientIdLookup_Click);
        //
        // label136
        //
        this.label136.AccessibleDescription = "ClientId";
        this.label136.AutoSize = true;
        this.label136.Location = new System.Drawing.Point(23, 130);
        this.label136.Name = "label136";
        this.label136.Size = new System.Drawing.Size(58, 17);
        this.label136.TabIndex = 158;
        this.label136.Text = "Client Id";
        this.toolTip1.SetToolTip(this.label136, "If the Client Id is left blank then a unique guid will be auto generated.\r\n");
        //
        // txActionMqttClientId
        //
        this.txActionMqttClientId.Location = new System.Drawing.Point(27, 150);
        this.txActionMqttClientId.MaxLength = 100;
        this.txActionMqttClientId.Name = "txActionMqttClientId";
        this.txActionMqttClientId.Size = new System.Drawing.Size(286, 22);
        this.txActionMqttClientId.TabIndex = 157;
        this.txActionMqttClientId.TextChanged += new System.EventHandler(this.txActionMqttClientId_TextChanged);
        //
        // btActionMqttClientContentLookup
        //
        this.btActionMqttClientContentLookup.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
        this.btActionMqttClientContentLookup.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.btActionMqttClientContentLookup.Location = new System.Drawing.Point(902, 158);
        this.btActionMqttClientContentLookup.Name = "btActionMqttClientContentLookup";
        this.btActionMqttClientContentLookup.Size = new System.Drawing.Size(37, 22);
        this.btActionMqttClientContentLookup.TabIndex = 156;
        this.btActionMqttClientContentLookup.Text = "...";
        this.btActionMqttClientContentLookup.UseVisualStyleBackColor = true;
        this.btActionMqttClientContentLookup.Click += new System.EventHandler(this.btActionMqttClientContentLookup_Click);
        //
        // label135
        //
        this.label135.AccessibleDescription = "PostContent";
        this.label135.AutoSize = true;
        this.label135.Location = new System.Drawing.Point(382, 140);
        this.label135.Name = "label135";
        this.label135.Size = new System.Drawing.Size(99, 17);
        this.label135.TabIndex = 155;
        this.label135.Text = "POST Content";
        this.toolTip1.SetToolTip(this.label135, resources.GetString("label135.ToolTip"));
        //
        // txActionMqttClientContent
        //
        this.txActionMqttClientContent.AcceptsReturn = true;
        this.txActionMqttClientContent.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
        this.txActionMqttClientContent.Location = new System.Drawing.Point(385, 160);
        this.txActionMqttClientContent.Multiline = true;
        this.txActionMqttClientContent.Name = "txActionMqttClientContent";
        this.txActionMqttClientContent.ScrollBars = System.Windows.Forms.ScrollBars.Both;
        this.txActionMqttClientContent.Size = new System.Drawing.Size(507, 280);
        this.txActionMqttClientContent.TabIndex = 154;
        this.txActionMqttClientContent.TextChanged += new System.EventHandler(this.txActionMqttClientContent_TextChanged);
        //
        // btActionMqttClientContentLookup2
        //
        this.btActionMqttClientContentLookup2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
        this.btActionMqttClientContentLookup2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.btActionMqttClientContentLookup2.Location = new System.Drawing.Point(902, 192);
        this.btActionMqttClientContentLookup2.Name = "btActionMqttClientContentLookup2";
        this.btActionMqttClientContentLookup2.Size = new System.Drawing.Size(37, 25);
        this.btActionMqttClientContentLookup2.TabIndex = 153;
        this.btActionMqttClientContentLookup2.Text = "...";
        this.btActionMqttClientContentLookup2.UseVisualStyleBackColor = true;
        this.btActionMqttClientContentLookup2.Click += new System.EventHandler(this.btActionMqttClientContentLookup2_Click);
        //
        // btActionMqttClientTopicLookup
        //
        this.btActionMqttClientTopicLookup.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
        this.btActionMqttClientTopicLookup.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.btActionMqttClientTopicLookup.Location = new System.Drawing.Point(750, 97);
        this.btActionMqttClientTopicLookup.Name = "btActionMqttClientTopicLookup";
        this.btActionMqttClientTopicLookup.Size = new System.Drawing.Size(37, 22);
        this.btActionMqttClientTopicLookup.TabIndex = 152;
        this.btActionMqttClientTopicLookup.Text = "...";
        this.btActionMqttClientTopicLookup.UseVisualStyleBackColor = true;
        this.btActionMqttClientTopicLookup.Click += new System.EventHandler(this.btActionMqttClientTopicLookup_Click);
        //
        // btActionMqttClientUrlLookup
        //
        this.btActionMqttClientUrlLookup.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
        this.btActionMqttClientUrlLookup.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.btActionMqttClientUrlLookup.Location = new System.Drawing.Point(750, 42);
        this.btActionMqttClientUrlLookup.Name = "btActionMqttClientUrlLookup";
        this.btActionMqttClientUrlLookup.Size = new System.Drawing.Size(37, 22);
        this.btActionMqttClientUrlLookup.TabIndex = 151;
        this.btActionMqttClientUrlLookup.Text = "...";
        this.btActionMqttClientUrlLookup.UseVisualStyleBackColor = true;
        this.btActionMqttClientUrlLookup.Click += new System.EventHandler(this.btActionMqttClientUrlLookup_Click);
        //
        // groupBox10
        //
        this.groupBox10.AccessibleDescription = "SecurityAuthentication";
        this.groupBox10.Controls.Add(this.label139);
        this.groupBox10.Controls.Add(this.label140);
        this.groupBox10.Controls.Add(this.txActionMqttClientAuthUserPassword);
        this.groupBox10.Controls.Add(this.txActionMqttClientAuthUserName);
        this.groupBox10.Controls.Add(this.ckActionMqttClientAuthSpecify);
        this.groupBox10.Controls.Add(this.ckActionMqttClientAuthSiteSetup);
        this.groupBox10.Location = new System.Drawing.Point(27, 217);
        this.groupBox10.Margin = new System.Windows.Forms.Padding(2);
        this.groupBox10.Name = "groupBox10";
        this.groupBox10.Padding = new System.Windows.Forms.Padding(2);
        this.groupBox10.Size = new System.Drawing.Size(327, 196);
        this.groupBox10.TabIndex = 150;
        this.groupBox10.TabStop = false;
        this.groupBox10.Text = "Authentication";
        //
        // label139
        //
        this.label139.AccessibleDescription = "Password";
        this.label139.AutoSize = true;
        this.label139.Location = new System.Drawing.Point(102, 140);
        this.label139.Name = "label139";
        this.label139.Size = new System.Drawing.Size(69, 17);
        this.label139.TabIndex = 142;
        this.label139.Text = "Password";
        //
        // label140
        //
        this.label140.AccessibleDescription = "UserName";
        this.label140.AutoSize = true;
        this.label140.Location = new System.Drawing.Point(102, 85);
        this.label140.Name = "label140";
        this.label140.Size = new System.Drawing.Size(79, 17);
        this.label140.TabIndex = 141;
        this.label140.Text = "User Name";
        //
        // txActionMqttClientAuthUserPassword
        //
        this.txActionMqttClientAuthUserPassword.Location = new System.Drawing.Point(103, 160);
        this.txActionMqttClientAuthUserPassword.MaxLength = 100;
        this.txActionMqttClientAuthUserPassword.Name = "txActionMqttClientAuthUserPassword";
        this.txActionMqttClientAuthUserPassword.PasswordChar = '*';
        this.txActionMqttClientAuthUserPassword.Size = new System.Drawing.Size(168, 22);
        this.txActionMqttClientAuthUserPassword.TabIndex = 140;
        this.txActionMqttClientAuthUserPassword.TextChanged += new System.EventHandler(this.txActionMqttClientAuthUserPassword_TextChanged);
        //
        // txActionMqttClientAuthUserName
        //
        this.txActionMqttClientAuthUserName.Location = new System.Drawing.Point(103, 106);
        this.txActionMqttClientAuthUserName.MaxLength = 100;
        this.txActionMqttClientAuthUserName.Name = "txActionMqttClientAuthUserName";
        this.txActionMqttClientAuthUserName.Size = new System.Drawing.Size(168, 22);
        this.txActionMqttClientAuthUserName.TabIndex = 139;
        this.txActionMqttClientAuthUserName.TextChanged += new System.EventHandler(this.txActionMqttClientAuthUserName_TextChanged);
        //
        // ckActionMqttClientAuthSpecify
        //
        this.ckActionMqttClientAuthSpecify.AccessibleDescription = "Specify";
        this.ckActionMqttClientAuthSpecify.AutoSize = true;
        this.ckActionMqttClientAuthSpecify.Location = new System.Drawing.Point(30, 62);
        this.ckActionMqttClientAuthSpecify.Margin = new System.Windows.Forms.Padding(2);
        this.ckActionMqttClientAuthSpecify.Name = "ckActionMqttClientAuthSpecify";
        this.ckActionMqttClientAuthSpecify.Size = new System.Drawing.Size(76, 21);
        this.ckActionMqttClientAuthSpecify.TabIndex = 138;
        this.ckActionMqttClientAuthSpecify.Text = "Specify";
        this.toolTip1.SetToolTip(this.ckActionMqttClientAuthSpecify, "Define a fixed user name and password");
        this.ckActionMqttClientAuthSpecify.UseVisualStyleBackColor = true;
        this.ckActionMqttClientAuthSpecify.CheckedChanged += new System.EventHandler(this.ckActionMqttClientAuthSpecify_CheckedChanged);
        //
        // ckActionMqttClientAuthSiteSetup
        //
        this.ckActionMqttClientAuthSiteSetup.AccessibleDescription = "SiteSetupUsers";
        this.ckActionMqttClientAuthSiteSetup.AutoSize = true;
        this.ckActionMqttClientAuthSiteSetup.Location = new System.Drawing.Point(30, 32);
        this.ckActionMqttClientAuthSiteSetup.Margin = new System.Windows.Forms.Padding(2);
        this.ckActionMqttClientAuthSiteSetup.Name = "ckActionMqttClientAuthSiteSetup";
        this.ckActionMqttClientAuthSiteSetup.Size = new System.Drawing.Size(145, 21);
        this.ckActionMqttClientAuthSiteSetup.TabIndex = 137;
        this.ckActionMqttClientAuthSiteSetup.Text = "Site Setup - Users";
        this.toolTip1.SetToolTip(this.ckActionMqttClientAuthSiteSetup, "Must be a valid Site Setup user and password account");
        this.ckActionMqttClientAuthSiteSetup.UseVisualStyleBackColor = true;
        this.ckActionMqttClientAuthSiteSetup.CheckedChanged += new System.EventHandler(this.ckActionMqttClientAuthSiteSetup_CheckedChanged);
        //
        // txActionMqttClientTopic
        //
        this.txActionMqttClientTopic.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
        this.txActionMqttClientTopic.FormattingEnabled = true;
        this.txActionMqttClientTopic.Items.AddRange(new object[] {
            "Jalranex/1",
            "Jalranex/2",
            "Finance/Sales",
            "Finance/Purchases",
            "Finance/Accounts",
            "Group/Division/Department",
            "Building/Floor/Room/Temperature",
            "Building/Floor/Room/Beds",
            "Building/Floor/Room/Lights",
            ""});
        this.txActionMqttClientTopic.Location = new System.Drawing.Point(27, 97);
        this.txActionMqttClientTopic.Margin = new System.Windows.Forms.Padding(2);
        this.txActionMqttClientTopic.Name = "txActionMqttClientTopic";
        this.txActionMqttClientTopic.Size = new System.Drawing.Size(716, 24);
        this.txActionMqttClientTopic.TabIndex = 149;
        this.txActionMqttClientTopic.SelectedIndexChanged += new System.EventHandler(this.txActionMqttClientTopic_SelectedIndexChanged);
        this.txActionMqttClientTopic.TextChanged += new System.EventHandler(this.txActionMqttClientTopic_TextChanged);
        //
        // label138
        //
        this.label138.AccessibleDescription = "Topic";
        this.label138.AutoSize = true;
        this.label138.Location = new System.Drawing.Point(23, 77);
        this.label138.Name = "label138";
        this.label138.Size = new System.Drawing.Size(43, 17);
        this.label138.TabIndex = 148;
        this.label138.Text = "Topic";
        this.toolTip1.SetToolTip(this.label138, "Enter the topic that the data will be associated with.\r\n\r\ne.g\r\n\r\n/Email/Support/{" +
        "%NewTicket}");
        //
        // txActionMqttClientUrl
        //
        this.txActionMqttClientUrl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
        this.txActionMqttClientUrl.FormattingEnabled = true;
        this.txActionMqttClientUrl.Items.AddRange(new object[] {
            "localhost:1883/mqtt",
            "localhost:1883/tcp",
            "broker.hivemq.com:8000/mqtt",
            "mysite.com/mqtt",
            "mysite.com/tcp"});
        this.txActionMqttClientUrl.Location = new System.Drawing.Point(27, 42);
        this.txActionMqttClientUrl.Margin = new System.Windows.Forms.Padding(2);
        this.txActionMqttClientUrl.Name = "txActionMqttClientUrl";
        this.txActionMqttClientUrl.Size = new System.Drawing.Size(716, 24);
        this.txActionMqttClientUrl.TabIndex = 147;
        this.txActionMqttClientUrl.SelectedIndexChanged += new System.EventHandler(this.txActionMqttClientUrl_SelectedIndexChanged);
        this.txActionMqttClientUrl.TextChanged += new System.EventHandler(this.txActionMqttClientUrl_TextChanged);
        //
        // label137
        //
        this.label137.AccessibleDescription = "UrlLink";
        this.label137.AutoSize = true;
        this.label137.Location = new System.Drawing.Point(23, 22);
        this.label137.Name = "label137";
        this.label137.Size = new System.Drawing.Size(66, 17);
        this.label137.TabIndex = 146;
        this.label137.Text = "URL Link";
        this.toolTip1.SetToolTip(this.label137, "Enter the MQTT Server URL address that the Client will send data to");
        //
        // label134
        //
        this.label134.AccessibleDescription = "ConnectionTimeout";
        this.label134.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
        this.label134.AutoSize = true;
        this.label134.Location = new System.Drawing.Point(802, 22);
        this.label134.Name = "label134";
        this.label134.Size = new System.Drawing.Size(134, 17);
        this.label134.TabIndex = 145;
        this.label134.Text = "Connection Timeout";
        this.toolTip1.SetToolTip(this.label134, "Enter milliseconds the default is 10000\r\n\r\nfor 15 seconds enter 15000\r\n");
        //
        // txActionMqttClientTimeout
        //
        this.txActionMqttClientTimeout.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
        this.txActionMqttClientTimeout.Location = new System.Drawing.Point(803, 42);
        this.txActionMqttClientTimeout.MaxLength = 100;
        this.txActionMqttClientTimeout.Name = "txActionMqttClientTimeout";
        this.txActionMqttClientTimeout.Size = new System.Drawing.Size(74, 22);
        this.txActionMqttClientTimeout.TabIndex = 144;
        this.txActionMqttClientTimeout.TextChanged += new System.EventHandler(this.txActionMqttClientTimeout_TextChanged);
        //
        // tabActionGoto
        //
        this.tabActionGoto.AccessibleDescription = "ActionGoto";
        this.tabActionGoto.Controls.Add(this.groupBox9);
        this.tabActionGoto.Controls.Add(this.btActionGotoActionExpression);
        this.tabActionGoto.Controls.Add(this.txActionGotoActionExpression);
        this.tabActionGoto.Controls.Add(this.label114);
        this.tabActionGoto.Controls.Add(this.btActionGotoActionCode);
        this.tabActionGoto.Controls.Add(this.label113);
        this.tabActionGoto.Controls.Add(this.txActionGotoActionCode);
        this.tabActionGoto.Location = new System.Drawing.Point(4, 25);
        this.tabActionGoto.Margin = new System.Windows.Forms.Padding(2);
        this.tabActionGoto.Name = "tabActionGoto";
        this.tabActionGoto.Size = new System.Drawing.Size(950, 448);
        this.tabActionGoto.TabIndex = 22;
        this.tabActionGoto.Text = "Goto Action";
        this.tabActionGoto.UseVisualStyleBackColor = true;
        //
        // groupBox9
        //
        this.groupBox9.AccessibleDescription = "Limit";
        this.groupBox9.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
        this.groupBox9.Controls.Add(this.txActionGotoActionLimitMin);
        this.groupBox9.Controls.Add(this.label116);
        this.groupBox9.Controls.Add(this.txActionGotoActionLimit);
        this.groupBox9.Controls.Add(this.label115);
        this.groupBox9.Location = new System.Drawing.Point(487, 23);
        this.groupBox9.Margin = new System.Windows.Forms.Padding(2);
        this.groupBox9.Name = "groupBox9";
        this.groupBox9.Padding = new System.Windows.Forms.Padding(2);
        this.groupBox9.Size = new System.Drawing.Size(357, 70);
        this.groupBox9.TabIndex = 94;
        this.groupBox9.TabStop = false;
        this.groupBox9.Text = "Limit";
        //
        // txActionGotoActionLimitMin
        //
        this.txActionGotoActionLimitMin.Location = new System.Drawing.Point(205, 37);
        this.txActionGotoActionLimitMin.MaxLength = 4;
        this.txActionGotoActionLimitMin.Name = "txActionGotoActionLimitMin";
        this.txActionGotoActionLimitMin.Size = new System.Drawing.Size(62, 22);
        this.txActionGotoActionLimitMin.TabIndex = 94;
        this.txActionGotoActionLimitMin.Text = "5";
        this.txActionGotoActionLimitMin.TextChanged += new System.EventHandler(this.txActionGotoActionLimitMin_TextChanged);
        //
        // label116
        //
        this.label116.AccessibleDescription = "TimeIntervalMinutes";
        this.label116.AutoSize = true;
        this.label116.Location = new System.Drawing.Point(202, 17);
        this.label116.Name = "label116";
        this.label116.Size = new System.Drawing.Size(57, 17);
        this.label116.TabIndex = 95;
        this.label116.Text = "Minutes";
        this.toolTip1.SetToolTip(this.label116, "If the elapsed time in minutes is exceeded since the start of the Task it will be" +
        " aborted.\r\n\r\ne.g 5 or 60\r\n\r\nThis is used to protect against Tasks endlessly loo" +
        "ping ");
        this.label116.UseMnemonic = false;
        //
        // txActionGotoActionLimit
        //
        this.txActionGotoActionLimit.Location = new System.Drawing.Point(30, 37);
        this.txActionGotoActionLimit.MaxLength = 7;
        this.txActionGotoActionLimit.Name = "txActionGotoActionLimit";
        this.txActionGotoActionLimit.Size = new System.Drawing.Size(62, 22);
        this.txActionGotoActionLimit.TabIndex = 92;
        this.txActionGotoActionLimit.Text = "10";
        this.txActionGotoActionLimit.TextChanged += new System.EventHandler(this.txActionGotoActionLimit_TextChanged);
        //
        // label115
        //
        this.label115.AccessibleDescription = "Counter";
        this.label115.AutoSize = true;
        this.label115.Location = new System.Drawing.Point(27, 17);
        this.label115.Name = "label115";
        this.label115.Size = new System.Drawing.Size(58, 17);
        this.label115.TabIndex = 93;
        this.label115.Text = "Counter";
        this.toolTip1.SetToolTip(this.label115, resources.GetString("label115.ToolTip"));
        this.label115.UseMnemonic = false;
        //
        // btActionGotoActionExpression
        //
        this.btActionGotoActionExpression.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
        this.btActionGotoActionExpression.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.btActionGotoActionExpression.Location = new System.Drawing.Point(853, 115);
        this.btActionGotoActionExpression.Name = "btActionGotoActionExpression";
        this.btActionGotoActionExpression.Size = new System.Drawing.Size(37, 22);
        this.btActionGotoActionExpression.TabIndex = 66;
        this.btActionGotoActionExpression.Text = "...";
        this.btActionGotoActionExpression.UseVisualStyleBackColor = true;
        this.btActionGotoActionExpression.Click += new System.EventHandler(this.btActionGotoActionExpression_Click);
        //
        // txActionGotoActionExpression
        //
        this.txActionGotoActionExpression.AccessibleDescription = "";
        this.txActionGotoActionExpression.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
        this.txActionGotoActionExpression.Location = new System.Drawing.Point(25, 117);
        this.txActionGotoActionExpression.Multiline = true;
        this.txActionGotoActionExpression.Name = "txActionGotoActionExpression";
        this.txActionGotoActionExpression.Size = new System.Drawing.Size(821, 302);
        this.txActionGotoActionExpression.TabIndex = 65;
        this.txActionGotoActionExpression.TextChanged += new System.EventHandler(this.txActionGotoActionExpression_TextChanged);
        //
        // label114
        //
        this.label114.AccessibleDescription = "QueryExpression";
        this.label114.AutoSize = true;
        this.label114.Location = new System.Drawing.Point(22, 95);
        this.label114.Name = "label114";
        this.label114.Size = new System.Drawing.Size(77, 17);
        this.label114.TabIndex = 64;
        this.label114.Text = "Expression";
        this.toolTip1.SetToolTip(this.label114, resources.GetString("label114.ToolTip"));
        //
        // btActionGotoActionCode
        //
        this.btActionGotoActionCode.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
        this.btActionGotoActionCode.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.btActionGotoActionCode.Location = new System.Drawing.Point(413, 47);
        this.btActionGotoActionCode.Name = "btActionGotoActionCode";
        this.btActionGotoActionCode.Size = new System.Drawing.Size(37, 25);
        this.btActionGotoActionCode.TabIndex = 63;
        this.btActionGotoActionCode.Text = "...";
        this.btActionGotoActionCode.UseVisualStyleBackColor = true;
        this.btActionGotoActionCode.Click += new System.EventHandler(this.btActionGotoActionCode_Click);
        //
        // label113
        //
        this.label113.AccessibleDescription = "SchedulerAction";
        this.label113.AutoSize = true;
        this.label113.Location = new System.Drawing.Point(25, 23);
        this.label113.Name = "label113";
        this.label113.Size = new System.Drawing.Size(47, 17);
        this.label113.TabIndex = 62;
        this.label113.Text = "Action";
        this.toolTip1.SetToolTip(this.label113, resources.GetString("label113.ToolTip"));
        //
        // txActionGotoActionCode
        //
        this.txActionGotoActionCode.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
        this.txActionGotoActionCode.Location = new System.Drawing.Point(25, 47);
        this.txActionGotoActionCode.MaxLength = 100;
        this.txActionGotoActionCode.Name = "txActionGotoActionCode";
        this.txActionGotoActionCode.Size = new System.Drawing.Size(381, 22);
        this.txActionGotoActionCode.TabIndex = 61;
        this.txActionGotoActionCode.TextChanged += new System.EventHandler(this.txActionGotoActionCode_TextChanged);
        //
        // tabActionExit
        //
        this.tabActionExit.AccessibleDescription = "Exit";
        this.tabActionExit.Controls.Add(this.btActionExitExpression);
        this.tabActionExit.Controls.Add(this.txActionExitExpression);
        this.tabActionExit.Controls.Add(this.label142);
        this.tabActionExit.Location = new System.Drawing.Point(4, 25);
        this.tabActionExit.Margin = new System.Windows.Forms.Padding(2);
        this.tabActionExit.Name = "tabActionExit";
        this.tabActionExit.Size = new System.Drawing.Size(950, 448);
        this.tabActionExit.TabIndex = 27;
        this.tabActionExit.Text = "Exit";
        this.tabActionExit.UseVisualStyleBackColor = true;
        //
        // btActionExitExpression
        //
        this.btActionExitExpression.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
        this.btActionExitExpression.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.btActionExitExpression.Location = new System.Drawing.Point(844, 37);
        this.btActionExitExpression.Name = "btActionExitExpression";
        this.btActionExitExpression.Size = new System.Drawing.Size(37, 22);
        this.btActionExitExpression.TabIndex = 69;
        this.btActionExitExpression.Text = "...";
        this.btActionExitExpression.UseVisualStyleBackColor = true;
        this.btActionExitExpression.Click += new System.EventHandler(this.btActionExitExpression_Click);
        //
        // txActionExitExpression
        //
        this.txActionExitExpression.AccessibleDescription = "";
        this.txActionExitExpression.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
        this.txActionExitExpression.Location = new System.Drawing.Point(16, 39);
        this.txActionExitExpression.Multiline = true;
        this.txActionExitExpression.Name = "txActionExitExpression";
        this.txActionExitExpression.Size = new System.Drawing.Size(821, 302);
        this.txActionExitExpression.TabIndex = 68;
        this.txActionExitExpression.TextChanged += new System.EventHandler(this.txActionExitExpression_TextChanged);
        //
        // label142
        //
        this.label142.AccessibleDescription = "QueryExpression";
        this.label142.AutoSize = true;
        this.label142.Location = new System.Drawing.Point(13, 17);
        this.label142.Name = "label142";
        this.label142.Size = new System.Drawing.Size(77, 17);
        this.label142.TabIndex = 67;
        this.label142.Text = "Expression";
        this.toolTip1.SetToolTip(this.label142, resources.GetString("label142.ToolTip"));
        //
        // tabActionFTP
        //
        this.tabActionFTP.Controls.Add(this.label78);
        this.tabActionFTP.Controls.Add(this.txActionFtpPublicKeyAuthFile);
        this.tabActionFTP.Controls.Add(this.label176);
        this.tabActionFTP.Controls.Add(this.btActionFtpPublicKeyAuthFile);
        this.tabActionFTP.Controls.Add(this.btActionFtpAuthentication);
        this.tabActionFTP.Controls.Add(this.btActionFtpFileNameRef);
        this.tabActionFTP.Controls.Add(this.btActionFtpPath);
        this.tabActionFTP.Controls.Add(this.lbActionFtpPath);
        this.tabActionFTP.Controls.Add(this.txActionFtpPath);
        this.tabActionFTP.Controls.Add(this.btActionFtpFileName);
        this.tabActionFTP.Controls.Add(this.groupBox12);
        this.tabActionFTP.Controls.Add(this.label76);
        this.tabActionFTP.Controls.Add(this.txActionFtpPassword);
        this.tabActionFTP.Controls.Add(this.label77);
        this.tabActionFTP.Controls.Add(this.txActionFtpUserName);
        this.tabActionFTP.Controls.Add(this.lbActionFtpFileName);
        this.tabActionFTP.Controls.Add(this.txActionFtpFileName);
        this.tabActionFTP.Controls.Add(this.btActionFtpLink);
        this.tabActionFTP.Controls.Add(this.label8);
        this.tabActionFTP.Controls.Add(this.txActionFtpLink);
        this.tabActionFTP.Location = new System.Drawing.Point(4, 25);
        this.tabActionFTP.Name = "tabActionFTP";
        this.tabActionFTP.Size = new System.Drawing.Size(950, 448);
        this.tabActionFTP.TabIndex = 28;
        this.tabActionFTP.Text = "FTP";
        this.tabActionFTP.UseVisualStyleBackColor = true;
        //
        // label78
        //
        this.label78.AccessibleDescription = "";
        this.label78.AutoSize = true;
        this.label78.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.label78.ForeColor = System.Drawing.Color.DarkGray;
        this.label78.Location = new System.Drawing.Point(157, 22);
        this.label78.Name = "label78";
        this.label78.Size = new System.Drawing.Size(146, 17);
        this.label78.TabIndex = 146;
        this.label78.Text = "ftp://  ftps://  sftp://";
        this.toolTip1.SetToolTip(this.label78, resources.GetString("label78.ToolTip"));
        //
        // txActionFtpPublicKeyAuthFile
        //
        this.txActionFtpPublicKeyAuthFile.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
        this.txActionFtpPublicKeyAuthFile.Location = new System.Drawing.Point(9, 197);
        this.txActionFtpPublicKeyAuthFile.Name = "txActionFtpPublicKeyAuthFile";
        this.txActionFtpPublicKeyAuthFile.Size = new System.Drawing.Size(501, 22);
        this.txActionFtpPublicKeyAuthFile.TabIndex = 142;
        this.toolTip1.SetToolTip(this.txActionFtpPublicKeyAuthFile, "e.g.\r\n\r\nMyPubKey.ppk");
        this.txActionFtpPublicKeyAuthFile.TextChanged += new System.EventHandler(this.txActionFtpPublicKeyAuthFile_TextChanged);
        //
        // label176
        //
        this.label176.AccessibleDescription = "PublicKeyAuthenticationFile";
        this.label176.AutoSize = true;
        this.label176.Location = new System.Drawing.Point(9, 177);
        this.label176.Name = "label176";
        this.label176.Size = new System.Drawing.Size(194, 17);
        this.label176.TabIndex = 145;
        this.label176.Text = "Public Key Authentication File";
        this.toolTip1.SetToolTip(this.label176, resources.GetString("label176.ToolTip"));
        //
        // btActionFtpPublicKeyAuthFile
        //
        this.btActionFtpPublicKeyAuthFile.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
        this.btActionFtpPublicKeyAuthFile.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.btActionFtpPublicKeyAuthFile.Location = new System.Drawing.Point(516, 195);
        this.btActionFtpPublicKeyAuthFile.Name = "btActionFtpPublicKeyAuthFile";
        this.btActionFtpPublicKeyAuthFile.Size = new System.Drawing.Size(37, 25);
        this.btActionFtpPublicKeyAuthFile.TabIndex = 143;
        this.btActionFtpPublicKeyAuthFile.Text = "...";
        this.btActionFtpPublicKeyAuthFile.UseVisualStyleBackColor = true;
        this.btActionFtpPublicKeyAuthFile.Click += new System.EventHandler(this.btActionFtpPublicKeyAuthFile_Click);
        //
        // btActionFtpAuthentication
        //
        this.btActionFtpAuthentication.AccessibleDescription = "SecurityAuthentication";
        this.btActionFtpAuthentication.Location = new System.Drawing.Point(323, 91);
        this.btActionFtpAuthentication.Name = "btActionFtpAuthentication";
        this.btActionFtpAuthentication.Size = new System.Drawing.Size(187, 27);
        this.btActionFtpAuthentication.TabIndex = 138;
        this.btActionFtpAuthentication.Text = "Authentication";
        this.toolTip1.SetToolTip(this.btActionFtpAuthentication, "Authentication details can reference a central shared list\r\n\r\ne.g.\r\n\r\nAuthRef:MySh" +
        "aredName\r\n");
        this.btActionFtpAuthentication.UseVisualStyleBackColor = true;
        this.btActionFtpAuthentication.Click += new System.EventHandler(this.btActionFtpAuthentication_Click);
        //
        // btActionFtpFileNameRef
        //
        this.btActionFtpFileNameRef.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
        this.btActionFtpFileNameRef.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.btActionFtpFileNameRef.Location = new System.Drawing.Point(731, 350);
        this.btActionFtpFileNameRef.Name = "btActionFtpFileNameRef";
        this.btActionFtpFileNameRef.Size = new System.Drawing.Size(37, 25);
        this.btActionFtpFileNameRef.TabIndex = 137;
        this.btActionFtpFileNameRef.Text = "...";
        this.btActionFtpFileNameRef.UseVisualStyleBackColor = true;
        this.btActionFtpFileNameRef.Click += new System.EventHandler(this.btActionFtpFileNameRef_Click);
        //
        // btActionFtpPath
        //
        this.btActionFtpPath.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
        this.btActionFtpPath.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.btActionFtpPath.Location = new System.Drawing.Point(731, 296);
        this.btActionFtpPath.Name = "btActionFtpPath";
        this.btActionFtpPath.Size = new System.Drawing.Size(37, 25);
        this.btActionFtpPath.TabIndex = 136;
        this.btActionFtpPath.Text = "...";
        this.btActionFtpPath.UseVisualStyleBackColor = true;
        this.btActionFtpPath.Click += new System.EventHandler(this.btActionFtpPath_Click);
        //
        // lbActionFtpPath
        //
        this.lbActionFtpPath.AccessibleDescription = "FtpFilePath";
        this.lbActionFtpPath.AutoSize = true;
        this.lbActionFtpPath.Location = new System.Drawing.Point(9, 273);
        this.lbActionFtpPath.Name = "lbActionFtpPath";
        this.lbActionFtpPath.Size = new System.Drawing.Size(93, 17);
        this.lbActionFtpPath.TabIndex = 135;
        this.lbActionFtpPath.Text = "FTP File Path";
        this.toolTip1.SetToolTip(this.lbActionFtpPath, resources.GetString("lbActionFtpPath.ToolTip"));
        //
        // txActionFtpPath
        //
        this.txActionFtpPath.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
        this.txActionFtpPath.Location = new System.Drawing.Point(9, 298);
        this.txActionFtpPath.Name = "txActionFtpPath";
        this.txActionFtpPath.Size = new System.Drawing.Size(716, 22);
        this.txActionFtpPath.TabIndex = 134;
        this.txActionFtpPath.TextChanged += new System.EventHandler(this.txActionFtpPath_TextChanged);
        //
        // btActionFtpFileName
        //
        this.btActionFtpFileName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
        this.btActionFtpFileName.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.btActionFtpFileName.Location = new System.Drawing.Point(774, 350);
        this.btActionFtpFileName.Name = "btActionFtpFileName";
        this.btActionFtpFileName.Size = new System.Drawing.Size(37, 25);
        this.btActionFtpFileName.TabIndex = 133;
        this.btActionFtpFileName.Text = "...";
        this.btActionFtpFileName.UseVisualStyleBackColor = true;
        this.btActionFtpFileName.Click += new System.EventHandler(this.btActionFtpFileName_Click);
        //
        // groupBox12
        //
        this.groupBox12.AccessibleDescription = "Mode";
        this.groupBox12.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
        this.groupBox12.Controls.Add(this.opActionFtpModeRename);
        this.groupBox12.Controls.Add(this.opActionFtpModeMove);
        this.groupBox12.Controls.Add(this.opActionFtpModeFolderDelete);
        this.groupBox12.Controls.Add(this.opActionFtpModeFolderCreate);
        this.groupBox12.Controls.Add(this.opActionFtpModeDelete);
        this.groupBox12.Controls.Add(this.opActionFtpModeUpload);
        this.groupBox12.Controls.Add(this.opActionFtpModeDownload);
        this.groupBox12.Location = new System.Drawing.Point(596, 22);
        this.groupBox12.Name = "groupBox12";
        this.groupBox12.Size = new System.Drawing.Size(330, 238);
        this.groupBox12.TabIndex = 132;
        this.groupBox12.TabStop = false;
        this.groupBox12.Text = "Mode";
        //
        // opActionFtpModeRename
        //
        this.opActionFtpModeRename.AccessibleDescription = "ItemRename2";
        this.opActionFtpModeRename.AutoSize = true;
        this.opActionFtpModeRename.Location = new System.Drawing.Point(38, 137);
        this.opActionFtpModeRename.Name = "opActionFtpModeRename";
        this.opActionFtpModeRename.Size = new System.Drawing.Size(82, 21);
        this.opActionFtpModeRename.TabIndex = 6;
        this.opActionFtpModeRename.TabStop = true;
        this.opActionFtpModeRename.Text = "Rename";
        this.opActionFtpModeRename.UseVisualStyleBackColor = true;
        this.opActionFtpModeRename.CheckedChanged += new System.EventHandler(this.opActionFtpModeRename_CheckedChanged);
        //
        // opActionFtpModeMove
        //
        this.opActionFtpModeMove.AccessibleDescription = "FileMove";
        this.opActionFtpModeMove.AutoSize = true;
        this.opActionFtpModeMove.Location = new System.Drawing.Point(38, 109);
        this.opActionFtpModeMove.Name = "opActionFtpModeMove";
        this.opActionFtpModeMove.Size = new System.Drawing.Size(89, 21);
        this.opActionFtpModeMove.TabIndex = 5;
        this.opActionFtpModeMove.TabStop = true;
        this.opActionFtpModeMove.Text = "File Move";
        this.opActionFtpModeMove.UseVisualStyleBackColor = true;
        this.opActionFtpModeMove.CheckedChanged += new System.EventHandler(this.opActionFtpModeMove_CheckedChanged);
        //
        // opActionFtpModeFolderDelete
        //
        this.opActionFtpModeFolderDelete.AccessibleDescription = "FolderDelete";
        this.opActionFtpModeFolderDelete.AutoSize = true;
        this.opActionFtpModeFolderDelete.Location = new System.Drawing.Point(38, 193);
        this.opActionFtpModeFolderDelete.Name = "opActionFtpModeFolderDelete";
        this.opActionFtpModeFolderDelete.Size = new System.Drawing.Size(114, 21);
        this.opActionFtpModeFolderDelete.TabIndex = 4;
        this.opActionFtpModeFolderDelete.TabStop = true;
        this.opActionFtpModeFolderDelete.Text = "Delete Folder";
        this.opActionFtpModeFolderDelete.UseVisualStyleBackColor = true;
        this.opActionFtpModeFolderDelete.CheckedChanged += new System.EventHandler(this.opActionFtpModeFolderDelete_CheckedChanged);
        //
        // opActionFtpModeFolderCreate
        //
        this.opActionFtpModeFolderCreate.AccessibleDescription = "FolderCreate";
        this.opActionFtpModeFolderCreate.AutoSize = true;
        this.opActionFtpModeFolderCreate.Location = new System.Drawing.Point(38, 165);
        this.opActionFtpModeFolderCreate.Name = "opActionFtpModeFolderCreate";
        this.opActionFtpModeFolderCreate.Size = new System.Drawing.Size(156, 21);
        this.opActionFtpModeFolderCreate.TabIndex = 3;
        this.opActionFtpModeFolderCreate.TabStop = true;
        this.opActionFtpModeFolderCreate.Text = "Create a new Folder";
        this.opActionFtpModeFolderCreate.UseVisualStyleBackColor = true;
        this.opActionFtpModeFolderCreate.CheckedChanged += new System.EventHandler(this.opActionFtpModeFolderCreate_CheckedChanged);
        //
        // opActionFtpModeDelete
        //
        this.opActionFtpModeDelete.AccessibleDescription = "FileDelete";
        this.opActionFtpModeDelete.AutoSize = true;
        this.opActionFtpModeDelete.Location = new System.Drawing.Point(38, 81);
        this.opActionFtpModeDelete.Name = "opActionFtpModeDelete";
        this.opActionFtpModeDelete.Size = new System.Drawing.Size(96, 21);
        this.opActionFtpModeDelete.TabIndex = 2;
        this.opActionFtpModeDelete.TabStop = true;
        this.opActionFtpModeDelete.Text = "File Delete";
        this.opActionFtpModeDelete.UseVisualStyleBackColor = true;
        this.opActionFtpModeDelete.CheckedChanged += new System.EventHandler(this.opActionFtpModeDelete_CheckedChanged);
        //
        // opActionFtpModeUpload
        //
        this.opActionFtpModeUpload.AccessibleDescription = "UrlUpLoad";
        this.opActionFtpModeUpload.AutoSize = true;
        this.opActionFtpModeUpload.Location = new System.Drawing.Point(38, 53);
        this.opActionFtpModeUpload.Name = "opActionFtpModeUpload";
        this.opActionFtpModeUpload.Size = new System.Drawing.Size(74, 21);
        this.opActionFtpModeUpload.TabIndex = 1;
        this.opActionFtpModeUpload.TabStop = true;
        this.opActionFtpModeUpload.Text = "Upload";
        this.opActionFtpModeUpload.UseVisualStyleBackColor = true;
        this.opActionFtpModeUpload.CheckedChanged += new System.EventHandler(this.opActionFtpModeUpload_CheckedChanged);
        //
        // opActionFtpModeDownload
        //
        this.opActionFtpModeDownload.AccessibleDescription = "UrlDownload";
        this.opActionFtpModeDownload.AutoSize = true;
        this.opActionFtpModeDownload.Location = new System.Drawing.Point(38, 25);
        this.opActionFtpModeDownload.Name = "opActionFtpModeDownload";
        this.opActionFtpModeDownload.Size = new System.Drawing.Size(91, 21);
        this.opActionFtpModeDownload.TabIndex = 0;
        this.opActionFtpModeDownload.TabStop = true;
        this.opActionFtpModeDownload.Text = "Download";
        this.opActionFtpModeDownload.UseVisualStyleBackColor = true;
        this.opActionFtpModeDownload.CheckedChanged += new System.EventHandler(this.opActionFtpModeDownload_CheckedChanged);
        //
        // label76
        //
        this.label76.AccessibleDescription = "Password";
        this.label76.AutoSize = true;
        this.label76.Location = new System.Drawing.Point(9, 121);
        this.label76.Name = "label76";
        this.label76.Size = new System.Drawing.Size(69, 17);
        this.label76.TabIndex = 131;
        this.label76.Text = "Password";
        //
        // txActionFtpPassword
        //
        this.txActionFtpPassword.Location = new System.Drawing.Point(9, 141);
        this.txActionFtpPassword.MaxLength = 100;
        this.txActionFtpPassword.Name = "txActionFtpPassword";
        this.txActionFtpPassword.PasswordChar = '*';
        this.txActionFtpPassword.Size = new System.Drawing.Size(290, 22);
        this.txActionFtpPassword.TabIndex = 130;
        this.txActionFtpPassword.TextChanged += new System.EventHandler(this.txActionFtpPassword_TextChanged);
        //
        // label77
        //
        this.label77.AccessibleDescription = "UserName";
        this.label77.AutoSize = true;
        this.label77.Location = new System.Drawing.Point(9, 73);
        this.label77.Name = "label77";
        this.label77.Size = new System.Drawing.Size(79, 17);
        this.label77.TabIndex = 129;
        this.label77.Text = "User Name";
        this.toolTip1.SetToolTip(this.label77, resources.GetString("label77.ToolTip"));
        //
        // txActionFtpUserName
        //
        this.txActionFtpUserName.Location = new System.Drawing.Point(9, 93);
        this.txActionFtpUserName.MaxLength = 100;
        this.txActionFtpUserName.Name = "txActionFtpUserName";
        this.txActionFtpUserName.Size = new System.Drawing.Size(290, 22);
        this.txActionFtpUserName.TabIndex = 128;
        this.txActionFtpUserName.TextChanged += new System.EventHandler(this.txActionFtpUserName_TextChanged);
        //
        // lbActionFtpFileName
        //
        this.lbActionFtpFileName.AccessibleDescription = "File";
        this.lbActionFtpFileName.AutoSize = true;
        this.lbActionFtpFileName.Location = new System.Drawing.Point(9, 325);
        this.lbActionFtpFileName.Name = "lbActionFtpFileName";
        this.lbActionFtpFileName.Size = new System.Drawing.Size(30, 17);
        this.lbActionFtpFileName.TabIndex = 127;
        this.lbActionFtpFileName.Text = "File";
        this.toolTip1.SetToolTip(this.lbActionFtpFileName, "The Windows File Path to upload from or download to depending on the mode\r\n\r\ne.g.\r" +
        "\n\r\n%temp%/MyFile.txt\r\n\r\nor\r\n\r\n{_Year}{_Month}Accounts\\Account{%AccCode}.pdf\r\n\r\n");
    }
}
