using System.Reflection;
using System.Globalization;
using System.Drawing;
using System.Windows.Forms;
using System.IO;

namespace RaltaLia.Instruments.LVHomeEnergy.Resources.Translation
{
    /// <summary>
    /// Provides access to the external satellite resource assembly
    /// </summary>
    class Images
    {
        // Resource file path
        static string res = "\\LVHomeEnergy.ExternalRes.dll";
        /// <summary>
        /// Evaluated once at type load; GetEntryAssembly returns null when no managed entry
        /// assembly exists, and this initializer would then fail.
        /// </summary>
        static string entryAssemblyDirectory = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location)+"\\";

        // Determine the current UI culture used      
        internal static string Culture
        {
            // Only the two-letter language is used, so regional cultures share one folder, e.g.
            // fr-CA and fr-FR both map to "fr".
            get { return System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName; }
        }    

        /// <summary>
        /// Returns the resource assembly's full path.
        /// </summary>
        internal static string ResPath
        {
            // The res field already starts with a backslash, so a French culture gives "<exe
            // dir>\fr\LVHomeEnergy.ExternalRes.dll".
            get { return entryAssemblyDirectory+Culture + res; }
        }
        /// <summary>
        /// Loads the specified resource assembly. If it does not exist, loads the english version.
        /// </summary>
        internal static System.Reflection.Assembly ResAssembly
        {
            // Every read calls LoadFrom again; for the same path the runtime returns the assembly
            // already loaded.
            get
            {
                // Only FileNotFoundException falls back; a present but unloadable file still
                // throws to the caller.
                try
                {
                    // LoadFrom takes a path, so the culture folder must sit beside the entry
                    // executable.
                    return System.Reflection.Assembly.LoadFrom(ResPath);
                }
                catch (System.IO.FileNotFoundException exc)
                {
                    // If selected language not found, load english version
                    Assembly result = System.Reflection.Assembly.LoadFrom(entryAssemblyDirectory + "en\\" + res);
                    // Display a warning
                    System.Diagnostics.Trace.WriteLine("LVHomeEnergyImageRes: " + exc.ToString());
                    // If the English assembly is also missing, the fallback LoadFrom throws out of
                    // this getter.
                    return result;
                }
            }
        }

        /// <summary>
        /// Each image property reloads the resource assembly and decodes a fresh Bitmap, so callers
        /// own and should dispose the result.
        /// </summary>
        internal static Bitmap Single_Phase_Stand_Alone_Inverter_Facade
        {
            get
            {
                // create a stream with the selected image
                Stream imageStream = ResAssembly.GetManifestResourceStream("Single_Phase_Stand_Alone_Inverter_Facade.jpg");
                // A null stream means the resource name is absent from the loaded assembly; this
                // returns null instead of throwing, so callers must check.
                if(imageStream != null)
                return (Bitmap)Bitmap.FromStream(imageStream);
                return null;
            }
        }

        /// <summary>
        /// Manifest names are matched exactly, case and extension included; renaming the embedded
        /// file silently makes this return null.
        /// </summary>
        internal static Bitmap Single_Phase_Stand_Alone_Inverter
        {
            get
            {
                // create a stream with the selected image
                Stream imageStream = ResAssembly.GetManifestResourceStream("Single_Phase_Stand_Alone_Inverter.jpg");
                if(imageStream != null)
                return (Bitmap)Bitmap.FromStream(imageStream);
                return null;
            }
        }
        /// <summary>
        /// The "_50" variant is a separate embedded image, looked up the same way.
        /// </summary>
        internal static Bitmap Single_Phase_Stand_Alone_Inverter_50_Facade
        {
            get
            {
                // create a stream with the selected image
                Stream imageStream = ResAssembly.GetManifestResourceStream("Single_Phase_Stand_Alone_Inverter_50_Facade.jpg");
                if(imageStream != null)
                return (Bitmap)Bitmap.FromStream(imageStream);
                return null;
            }
        }

        /// <summary>
        /// Same null-on-missing rule as the other image getters.
        /// </summary>
        internal static Bitmap Single_Phase_Stand_Alone_Inverter_50
        {
            get
            {
                // create a stream with the selected image
                Stream imageStream = ResAssembly.GetManifestResourceStream("Single_Phase_Stand_Alone_Inverter_50.jpg");
                if(imageStream != null)
                return (Bitmap)Bitmap.FromStream(imageStream);
                return null;
            }
        }

        // =============================================

        internal static Bitmap Single_Phase_Grid_Tied_Inverter_Facade
        {
            get
            {
                // create a stream with the selected image
                Stream imageStream = ResAssembly.GetManifestResourceStream("Single_Phase_Grid_Tied_Inverter_Facade.jpg");
                if(imageStream != null)
                return (Bitmap)Bitmap.FromStream(imageStream);
                return null;
            }
        }

        /// <summary>
        /// Grid-tied images follow the same pattern; FromStream keeps reading the stream, so it is
        /// left open for the bitmap's lifetime.
        /// </summary>
        internal static Bitmap Single_Phase_Grid_Tied_Inverter
        {
            get
            {
                // create a stream with the selected image
                Stream imageStream = ResAssembly.GetManifestResourceStream("Single_Phase_Grid_Tied_Inverter.jpg");
                if(imageStream != null)
                return (Bitmap)Bitmap.FromStream(imageStream);
                return null;
            }
        }

        /// <summary>
        /// Returns null when the culture assembly lacks this "_220" resource.
        /// </summary>
        internal static Bitmap Single_Phase_Grid_Tied_Inverter_220_Facade
        {
            get
            {
                // create a stream with the selected image
                Stream imageStream = ResAssembly.GetManifestResourceStream("Single_Phase_Grid_Tied_Inverter_220_Facade.jpg");
                if(imageStream != null)
                return (Bitmap)Bitmap.FromStream(imageStream);
                return null;
            }
        }

        /// <summary>
        /// Same lookup; the fallback to English applies only to a missing assembly, not to a
        /// missing image inside it.
        /// </summary>
        internal static Bitmap Single_Phase_Grid_Tied_Inverter_220
        {
            get
            {
                // create a stream with the selected image
                Stream imageStream = ResAssembly.GetManifestResourceStream("Single_Phase_Grid_Tied_Inverter_220.jpg");
                if(imageStream != null)
                return (Bitmap)Bitmap.FromStream(imageStream);
                return null;
            }
        }

        // =============================================

        internal static Bitmap Solar_Power_Inverter_LF_Facade
        {
            get
            {
                // create a stream with the selected image
                Stream imageStream = ResAssembly.GetManifestResourceStream("Solar_Power_Inverter_LF_Facade.jpg");
                if(imageStream != null)
                return (Bitmap)Bitmap.FromStream(imageStream);
                return null;
            }
        }

        /// <summary>
        /// MPP off and on views are two distinct resources, chosen by the caller.
        /// </summary>
        internal static Bitmap Solar_Power_Inverter_LF_MPP_Off
        {
            get
            {
                // create a stream with the selected image
                Stream imageStream = ResAssembly.GetManifestResourceStream("Solar_Power_Inverter_LF_MPP_Off.jpg");
                if(imageStream != null)
                return (Bitmap)Bitmap.FromStream(imageStream);
                return null;
            }
        }

        internal static Bitmap Solar_Power_Inverter_LF_MPP_On
        {
            get
            {
                // create a stream with the selected image
                Stream imageStream = ResAssembly.GetManifestResourceStream("Solar_Power_Inverter_LF_MPP_On.jpg");
                if(imageStream != null)
                return (Bitmap)Bitmap.FromStream(imageStream);
                return null;
            }
        }

        internal static Bitmap Solar_Power_Inverter_LF_220_Facade
        {
            get
            {
                // create a stream with the selected image
                Stream imageStream = ResAssembly.GetManifestResourceStream("Solar_Power_Inverter_LF_220_Facade.jpg");
                if(imageStream != null)
                return (Bitmap)Bitmap.FromStream(imageStream);
                return null;
            }
        }
        
        /// <summary>
        /// Same null-on-missing rule as above.
        /// </summary>
        internal static Bitmap Solar_Power_Inverter_LF_220_MPP_Off
        {
            get
            {
                // create a stream with the selected image
                Stream imageStream = ResAssembly.GetManifestResourceStream("Solar_Power_Inverter_LF_220_MPP_Off.jpg");
                if(imageStream != null)
                return (Bitmap)Bitmap.FromStream(imageStream);
                return null;
            }
        }

        internal static Bitmap Solar_Power_Inverter_LF_220_MPP_On
        {
            get
            {
                // create a stream with the selected image
                Stream imageStream = ResAssembly.GetManifestResourceStream("Solar_Power_Inverter_LF_220_MPP_On.jpg");
                if(imageStream != null)
                return (Bitmap)Bitmap.FromStream(imageStream);
                return null;
            }
        }
        // =============================================

        internal static Bitmap Solar_Wind_Power_Inverter_HF_Facade
        {
            get
            {
                // create a stream with the selected image
                Stream imageStream = ResAssembly.GetManifestResourceStream("Solar_Wind_Power_Inverter_HF_Facade.jpg");
                if(imageStream != null)
                return (Bitmap)Bitmap.FromStream(imageStream);
                return null;
            }
        }

        /// <summary>
        /// A missing resource gives null, not an exception.
        /// </summary>
        internal static Bitmap Solar_Wind_Power_Inverter_HF
        {
            get
            {
                // create a stream with the selected image
                Stream imageStream = ResAssembly.GetManifestResourceStream("Solar_Wind_Power_Inverter_HF.jpg");
                if(imageStream != null)
                return (Bitmap)Bitmap.FromStream(imageStream);
                return null;
            }
        }

        internal static Bitmap Solar_Wind_Power_Inverter_HF_220_Facade
        {
            get
            {
                // create a stream with the selected image
                Stream imageStream = ResAssembly.GetManifestResourceStream("Solar_Wind_Power_Inverter_HF_220_Facade.jpg");
                if(imageStream != null)
                return (Bitmap)Bitmap.FromStream(imageStream);
                return null;
            }
        }

        internal static Bitmap Solar_Wind_Power_Inverter_HF_220
        {
            get
            {
                // create a stream with the selected image
                Stream imageStream = ResAssembly.GetManifestResourceStream("Solar_Wind_Power_Inverter_HF_220.jpg");
                if(imageStream != null)
                return (Bitmap)Bitmap.FromStream(imageStream);
                return null;
            }
        }
    }
}
