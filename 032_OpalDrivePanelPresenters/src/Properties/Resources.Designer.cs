namespace OpalDrivePanelPresenters.Properties
	{
	[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0"), System.Diagnostics.DebuggerNonUserCodeAttribute(), System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
	internal class Resources
	{

		private static global::System.Resources.ResourceManager resourceMan;

		private static global::System.Globalization.CultureInfo resourceCulture;

		internal Resources()
			{
			}

		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Resources.ResourceManager ResourceManager
			{
			get
				{
				if ((resourceMan == null))
					{
					global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("OpalDrivePanelPresenters.Properties.Resources", typeof(Resources).Assembly);
					resourceMan = temp;
					}
				return resourceMan;
				}
			}

		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Globalization.CultureInfo Culture
			{
			get
				{
				return resourceCulture;
				}
			set
				{
				resourceCulture = value;
				}
			}

		internal static string ACTIVE
			{
			get
				{
				return ResourceManager.GetString("ACTIVE", resourceCulture);
				}
			}

		internal static string CODE
			{
			get
				{
				return ResourceManager.GetString("CODE", resourceCulture);
				}
			}

		internal static string Energy_Log_Title_Daily
			{
			get
				{
				return ResourceManager.GetString("Energy_Log_Title_Daily", resourceCulture);
				}
			}

		internal static string Energy_Log_Title_Hourly
			{
			get
				{
				return ResourceManager.GetString("Energy_Log_Title_Hourly", resourceCulture);
				}
			}

		internal static string Energy_Log_Title_Monthly
			{
			get
				{
				return ResourceManager.GetString("Energy_Log_Title_Monthly", resourceCulture);
				}
			}

		internal static string Energy_Log_Title_Yearly
			{
			get
				{
				return ResourceManager.GetString("Energy_Log_Title_Yearly", resourceCulture);
				}
			}

		internal static string GROUP_1
			{
			get
				{
				return ResourceManager.GetString("GROUP_1", resourceCulture);
				}
			}

		internal static string GROUP_2
			{
			get
				{
				return ResourceManager.GetString("GROUP_2", resourceCulture);
				}
			}

		internal static string GROUP_3
			{
			get
				{
				return ResourceManager.GetString("GROUP_3", resourceCulture);
				}
			}

		internal static string GROUP_4
			{
			get
				{
				return ResourceManager.GetString("GROUP_4", resourceCulture);
				}
			}

		internal static string GROUP_5
			{
			get
				{
				return ResourceManager.GetString("GROUP_5", resourceCulture);
				}
			}

		internal static string INACTIVE
			{
			get
				{
				return ResourceManager.GetString("INACTIVE", resourceCulture);
				}
			}

		internal static string LABEL
			{
			get
				{
				return ResourceManager.GetString("LABEL", resourceCulture);
				}
			}

		internal static string LONGLABEL_NOT_AVAILABLE
			{
			get
				{
				return ResourceManager.GetString("LONGLABEL_NOT_AVAILABLE", resourceCulture);
				}
			}

		internal static string PROBABLE_CAUSE_NOT_AVAILABLE
			{
			get
				{
				return ResourceManager.GetString("PROBABLE_CAUSE_NOT_AVAILABLE", resourceCulture);
				}
			}

		internal static string VALUE
			{
			get
				{
				return ResourceManager.GetString("VALUE", resourceCulture);
				}
			}

		internal static string VALUE_10ms
			{
			get
				{
				return ResourceManager.GetString("VALUE_10ms", resourceCulture);
				}
			}

		internal static string VALUE_12ms
			{
			get
				{
				return ResourceManager.GetString("VALUE_12ms", resourceCulture);
				}
			}

		internal static string VALUE_14ms
			{
			get
				{
				return ResourceManager.GetString("VALUE_14ms", resourceCulture);
				}
			}

		internal static string VALUE_16ms
			{
			get
				{
				return ResourceManager.GetString("VALUE_16ms", resourceCulture);
				}
			}

		internal static string VALUE_18ms
			{
			get
				{
				return ResourceManager.GetString("VALUE_18ms", resourceCulture);
				}
			}

		internal static string VALUE_20ms
			{
			get
				{
				return ResourceManager.GetString("VALUE_20ms", resourceCulture);
				}
			}

		internal static string VALUE_2ms
			{
			get
				{
				return ResourceManager.GetString("VALUE_2ms", resourceCulture);
				}
			}

		internal static string VALUE_4ms
			{
			get
				{
				return ResourceManager.GetString("VALUE_4ms", resourceCulture);
				}
			}

		internal static string VALUE_6ms
			{
			get
				{
				return ResourceManager.GetString("VALUE_6ms", resourceCulture);
				}
			}

		internal static string VALUE_8ms
			{
			get
				{
				return ResourceManager.GetString("VALUE_8ms", resourceCulture);
				}
			}
		}
	}
