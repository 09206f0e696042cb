// Stand-in for the maker's localization library (namespaces RaltaLia.Localization and
// RaltaLia.Localization.WindowsForm): the current language, the translation keys of each window
// and the call of every window's OnTranslate.
using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Threading;
using System.Windows.Forms;
using RaltaLia.Windows.Forms;

namespace RaltaLia.Localization
{
    /// <summary>
    /// A window whose translation keys are read from its own resources.
    /// </summary>
    public interface ITranslatableContainer
    {
        ResourceManager GetRessMgr();
    }

    /// <summary>
    /// The language of the application. Windows register their language provider in
    /// LanguagePropertyProviderHashtable; a new language re-reads their keys and runs their
    /// OnTranslate.
    /// </summary>
    public class LVLanguage
    {
        private static string language = "en";
        private static Hashtable languagePropertyProviderHashtable = Hashtable.Synchronized(new Hashtable());

        /// <summary>
        /// Raised after the language changed; each translatable window runs its OnTranslate.
        /// </summary>
        internal static event EventHandler LanguageChanged;

        /// <summary>
        /// Container (window) to its LVLanguagePropertyProvider.
        /// </summary>
        public static Hashtable LanguagePropertyProviderHashtable
        {
            get { return languagePropertyProviderHashtable; }
        }

        /// <summary>
        /// Starts in English.
        /// </summary>
        public static void InitializeResourceManager()
        {
            language = "en";
            Thread.CurrentThread.CurrentUICulture = Culture;
        }

        public static string GetLanguage()
        {
            return language;
        }

        public static CultureInfo Culture
        {
            get { return CultureInfo.GetCultureInfo(language); }
        }

        /// <summary>
        /// Takes the new language for this thread and every later lookup, then translates every
        /// window. An unknown language is refused and nothing changes.
        /// </summary>
        public static void SetLanguage(string newLanguage)
        {
            CultureInfo culture = CultureInfo.GetCultureInfo(newLanguage);
            language = culture.Name;
            Thread.CurrentThread.CurrentUICulture = culture;
            if (LanguageChanged != null)
            {
                LanguageChanged(null, EventArgs.Empty);
            }
        }

        /// <summary>
        /// The translation resources of an assembly: its resource whose name ends in
        /// "Translation.Strings".
        /// </summary>
        public static ResourceManager GetTranslateResManager(Assembly assembly)
        {
            foreach (string name in assembly.GetManifestResourceNames())
            {
                if (name.EndsWith("Translation.Strings.resources"))
                {
                    return new ResourceManager(name.Substring(0, name.Length - ".resources".Length), assembly);
                }
            }
            return null;
        }

        /// <summary>
        /// Applies the translation keys that the container's language provider holds, from the
        /// container's resources, on the container's thread.
        /// </summary>
        internal static void ApplyTranslationIDs(Control container)
        {
            LVLanguagePropertyProvider provider = (LVLanguagePropertyProvider)languagePropertyProviderHashtable[container];
            ITranslatableContainer translatable = container as ITranslatableContainer;
            if (provider == null || translatable == null)
            {
                return;
            }
            ResourceManager resources = translatable.GetRessMgr();
            foreach (DictionaryEntry entry in provider.TranslationIDs)
            {
                string text = resources == null ? null : resources.GetString((string)entry.Value, Culture);
                if (text != null)
                {
                    LVThreadSafe.SetProperty(container, entry.Key, "Text", text);
                }
            }
        }

        /// <summary>
        /// Runs the window's translation after each new language, on its thread, until it is
        /// disposed. The window runs it itself once it is loaded.
        /// </summary>
        internal static void Follow(Form window, EventHandler onTranslate)
        {
            EventHandler handler = delegate(object sender, EventArgs e)
            {
                if (window.IsHandleCreated && !window.IsDisposed)
                {
                    window.Invoke(onTranslate, new object[] { window, e });
                }
            };
            LanguageChanged += handler;
            window.Disposed += delegate(object sender, EventArgs e) { LanguageChanged -= handler; };
        }
    }
}

namespace RaltaLia.Localization.WindowsForm
{
    /// <summary>
    /// The class has no members, so creating it has no effect.
    /// </summary>
    public class NAMESPACE
    {
    }
}
