		/*
		 * Looks up localized strings by numeric ID in this assembly's embedded MultiLang
		 * resources.
		 */
		using System.Data;
		using System.Text;
		using System.Resources;
		using System.Reflection;
		namespace MultiLang
		{
		internal class MultiLangStrings
		{
			static MultiLangStrings()
			{
				var name = Assembly.GetExecutingAssembly().GetName().Name;
				ResMgr = new ResourceManager(name + ".MultiLang", Assembly.GetExecutingAssembly());
			}
			private static ResourceManager ResMgr;
			public static string ml_string(int StringID, string Text)
			{
				// Text is unused. The ID's decimal text is the key, and a missing key gives null.
				return ResMgr.GetString(StringID.ToString());
			}
			public static string ml_resource(int StringID)
			{
				return ResMgr.GetString(StringID.ToString());
			}
		}
}
