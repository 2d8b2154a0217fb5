namespace galrarix.Library.JintExtend
{
	/// <summary>
	/// Javascript Business Class for MQTT Support
	/// </summary>
	public class IO_Mqtt
	{
		#region "Private Variables"
		
		private Sys_Context context;
        public IO_MqttClient client;
        public IO_MqttServer server;

		#endregion

		#region "Constructor"

		/// <summary>
		/// Business Class Constructor
		/// </summary>
		/// <param name="context">parent context</param>
		public IO_Mqtt(Sys_Context context)
		{
			this.context = context;
            client = new IO_MqttClient(context);
            server = new IO_MqttServer(context);
        }

		#endregion

		/// <summary>
		/// Tidy up server client instance connections
		/// </summary>
		public void Close()
		{
            try
            {
                if (this.context.instances.mqttClient != null)
                {
                    this.context.instances.mqttClient.CloseAll();
                }
            }
            catch
            {
            }

            try
            {
                if (this.context.instances.mqttServer != null)
                {
                    this.context.instances.mqttServer.CloseAll();
                }
            }
            catch
            {
            }
        }
	}
}
