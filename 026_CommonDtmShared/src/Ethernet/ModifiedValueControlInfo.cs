namespace CommonDtmShared.Ethernet
{
	using System;
	
	/// <summary>
	/// Class that encapsulates Modified Value Control information
	/// associated with Advanced Ethernet 
	/// </summary>
	[Serializable]
	public class ModifiedValueControlInfo
	{
        /// <summary>
        /// Gets or sets whether is direct mode
        /// </summary>
		public bool isDirectMode;
		
        /// <summary>
        /// Gets or sets whether value is modified
        /// </summary>
		public bool modifiedValue;
		
        /// <summary>
        /// Gets or sets the reference of control name
        /// </summary>
		public string uiControl;
	}
}
