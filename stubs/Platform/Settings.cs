// Stand-in for the maker's settings library (namespace RaltaLia.Settings): a settings object whose
// public properties become settings described by their attributes, shown in a property grid, with
// their converters.
using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Resources;
using RaltaLia.Localization;

namespace RaltaLia.Settings
{
    public enum StartStopStatus
    {
        Stop = 0,
        Start = 1,
    }

    public delegate void SettingsHandler(object sender, SettingEventArgs args);

    public class SettingEventArgs : EventArgs
    {
        private SettingModifier setting;

        public SettingEventArgs(SettingModifier setting)
        {
            this.setting = setting;
        }

        public SettingModifier Setting
        {
            get { return this.setting; }
        }
    }

    #region Attributes
    /// <summary>
    /// Resource keys of a setting (category order, category, name, description) or of an enum
    /// member (its text).
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class TranslationAttribute : Attribute
    {
        public TranslationAttribute(string resource, int categoryOrder, string categoryKey, string nameKey, string descriptionKey)
        {
            this.Resource = resource;
            this.CategoryOrder = categoryOrder;
            this.CategoryKey = categoryKey;
            this.NameKey = nameKey;
            this.DescriptionKey = descriptionKey;
        }

        public TranslationAttribute(string resource, string nameKey)
            : this(resource, 0, null, nameKey, null)
        {
        }

        public string Resource { get; private set; }

        public int CategoryOrder { get; private set; }

        public string CategoryKey { get; private set; }

        public string NameKey { get; private set; }

        public string DescriptionKey { get; private set; }
    }

    /// <summary>
    /// The steps of a numeric setting: coarse (Ctrl + wheel) and fine (wheel).
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class StepAttribute : Attribute
    {
        public StepAttribute(float coarse, float fine)
        {
            this.Coarse = coarse;
            this.Fine = fine;
        }

        public float Coarse { get; private set; }

        public float Fine { get; private set; }
    }

    /// <summary>
    /// The type, the bounds and the display format of a numeric setting.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ValidationAttribute : Attribute
    {
        public ValidationAttribute(Type type, object min, object max, string format)
        {
            this.Type = type;
            this.Min = min;
            this.Max = max;
            this.Format = format;
        }

        public Type Type { get; private set; }

        public object Min { get; private set; }

        public object Max { get; private set; }

        public string Format { get; private set; }
    }
    #endregion

    #region Setting
    /// <summary>
    /// Base of a settings object. Each readable public property of the derived class is a setting
    /// reached by its name; the object describes itself to a property grid with the settings'
    /// names, categories, help, visibility and read-only flags as they are now.
    /// </summary>
    public abstract class Setting : ICustomTypeDescriptor
    {
        private static Hashtable resourceManagers = Hashtable.Synchronized(new Hashtable());
        private ArrayList modifiers = new ArrayList();
        private Hashtable modifiersByName = new Hashtable();

        /// <summary>
        /// Raised when what the grid shows has changed.
        /// </summary>
        public event EventHandler RefreshNotification;

        protected Setting()
        {
            foreach (PropertyInfo property in this.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (property.CanRead && property.GetIndexParameters().Length == 0)
                {
                    SettingModifier modifier = new SettingModifier(this, property);
                    this.modifiers.Add(modifier);
                    this.modifiersByName[property.Name] = modifier;
                }
            }
        }

        public SettingModifier this[string name]
        {
            get { return (SettingModifier)this.modifiersByName[name]; }
        }

        /// <summary>
        /// Re-reads every setting's name, category and description in the current language.
        /// </summary>
        public void Translate()
        {
            foreach (SettingModifier modifier in this.modifiers)
            {
                modifier.Translate();
            }
            this.OnRefreshNotification();
        }

        /// <summary>
        /// The text of a key in a resource of an assembly, in the current language; the key itself
        /// when there is none.
        /// </summary>
        public static string GetText(Assembly assembly, string resource, string key)
        {
            string id = assembly.FullName + "|" + resource;
            ResourceManager manager = (ResourceManager)resourceManagers[id];
            if (manager == null)
            {
                manager = new ResourceManager(resource, assembly);
                resourceManagers[id] = manager;
            }
            string text = null;
            try
            {
                text = manager.GetString(key, LVLanguage.Culture);
            }
            catch (MissingManifestResourceException)
            {
            }
            return text == null ? key : text;
        }

        /// <summary>
        /// Sends one setting to the device.
        /// </summary>
        public abstract void WriteSetting(string name);

        /// <summary>
        /// Sends every setting to the device.
        /// </summary>
        public abstract void WriteAllSettings();

        internal void OnRefreshNotification()
        {
            if (this.RefreshNotification != null)
            {
                this.RefreshNotification(this, EventArgs.Empty);
            }
        }

        #region ICustomTypeDescriptor
        public AttributeCollection GetAttributes()
        {
            return TypeDescriptor.GetAttributes(this, true);
        }

        public string GetClassName()
        {
            return TypeDescriptor.GetClassName(this, true);
        }

        public string GetComponentName()
        {
            return TypeDescriptor.GetComponentName(this, true);
        }

        public TypeConverter GetConverter()
        {
            return TypeDescriptor.GetConverter(this, true);
        }

        public EventDescriptor GetDefaultEvent()
        {
            return null;
        }

        public PropertyDescriptor GetDefaultProperty()
        {
            return null;
        }

        public object GetEditor(Type editorBaseType)
        {
            return TypeDescriptor.GetEditor(this, editorBaseType, true);
        }

        public EventDescriptorCollection GetEvents()
        {
            return EventDescriptorCollection.Empty;
        }

        public EventDescriptorCollection GetEvents(Attribute[] attributes)
        {
            return EventDescriptorCollection.Empty;
        }

        public PropertyDescriptorCollection GetProperties()
        {
            return this.GetProperties(null);
        }

        /// <summary>
        /// Only the visible settings.
        /// </summary>
        public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            ArrayList list = new ArrayList();
            foreach (SettingModifier modifier in this.modifiers)
            {
                if (modifier.Visible)
                {
                    list.Add(new SettingPropertyDescriptor(modifier));
                }
            }
            return new PropertyDescriptorCollection((PropertyDescriptor[])list.ToArray(typeof(PropertyDescriptor)));
        }

        public object GetPropertyOwner(PropertyDescriptor pd)
        {
            return this;
        }
        #endregion
    }

    /// <summary>
    /// One setting: its value (the property of the settings object), bounds, steps, texts and
    /// flags. Every write of the value raises SettingsChanged, even with the same value; a value
    /// outside Bottom..Up is refused with an exception and nothing changes.
    /// </summary>
    public class SettingModifier
    {
        private Setting owner;
        private PropertyInfo property;
        private TranslationAttribute translation;
        private string displayName;
        private string description = "";
        private string category = "";
        private string categoryKey;
        private int categoryOrder;
        private bool visible = true;
        private bool readOnly;
        private object bottom;
        private object up;
        private object coarseStep;
        private object fineStep;
        private object defaultValue;
        private string format;
        private object[] allowedEnumValues;
        private Type typeConverter;
        private TypeConverter converter;

        public event SettingsHandler SettingsChanged;

        internal SettingModifier(Setting owner, PropertyInfo property)
        {
            this.owner = owner;
            this.property = property;
            this.displayName = property.Name;
            foreach (object attribute in property.GetCustomAttributes(true))
            {
                if (attribute is TranslationAttribute)
                {
                    this.translation = (TranslationAttribute)attribute;
                    this.categoryKey = this.translation.CategoryKey;
                    this.categoryOrder = this.translation.CategoryOrder;
                }
                else if (attribute is StepAttribute)
                {
                    this.coarseStep = ((StepAttribute)attribute).Coarse;
                    this.fineStep = ((StepAttribute)attribute).Fine;
                }
                else if (attribute is ValidationAttribute)
                {
                    this.bottom = ((ValidationAttribute)attribute).Min;
                    this.up = ((ValidationAttribute)attribute).Max;
                    this.format = ((ValidationAttribute)attribute).Format;
                }
                else if (attribute is TypeConverterAttribute)
                {
                    this.typeConverter = Type.GetType(((TypeConverterAttribute)attribute).ConverterTypeName);
                }
                else if (attribute is ReadOnlyAttribute)
                {
                    this.readOnly = ((ReadOnlyAttribute)attribute).IsReadOnly;
                }
                else if (attribute is DefaultValueAttribute)
                {
                    this.defaultValue = ((DefaultValueAttribute)attribute).Value;
                }
                else if (attribute is BrowsableAttribute)
                {
                    this.visible = ((BrowsableAttribute)attribute).Browsable;
                }
            }
            if (this.typeConverter != null)
            {
                this.converter = this.typeConverter.GetConstructor(new Type[] { typeof(Type) }) != null
                    ? (TypeConverter)Activator.CreateInstance(this.typeConverter, property.PropertyType)
                    : (TypeConverter)Activator.CreateInstance(this.typeConverter);
            }
            this.Translate();
        }

        public string Name
        {
            get { return this.property.Name; }
        }

        public string PropertyName
        {
            get { return this.property.Name; }
        }

        public Type PropertyType
        {
            get { return this.property.PropertyType; }
        }

        public object Value
        {
            get
            {
                return this.property.GetValue(this.owner, null);
            }
            set
            {
                if ((this.bottom != null && Convert.ToDouble(value) < Convert.ToDouble(this.bottom)) ||
                    (this.up != null && Convert.ToDouble(value) > Convert.ToDouble(this.up)))
                {
                    throw new ArgumentOutOfRangeException(this.Name, value, string.Format(CultureInfo.CurrentCulture,
                        "{0}: the value must be between {1} and {2}.", this.displayName, this.bottom, this.up));
                }
                this.property.SetValue(this.owner, value, null);
                if (this.SettingsChanged != null)
                {
                    this.SettingsChanged(this.owner, new SettingEventArgs(this));
                }
                this.owner.OnRefreshNotification();
            }
        }

        public object DefaultValue
        {
            get { return this.defaultValue; }
        }

        public bool Visible
        {
            get
            {
                return this.visible;
            }
            set
            {
                if (this.visible != value)
                {
                    this.visible = value;
                    this.owner.OnRefreshNotification();
                }
            }
        }

        public bool ReadOnly
        {
            get
            {
                return this.readOnly;
            }
            set
            {
                if (this.readOnly != value)
                {
                    this.readOnly = value;
                    this.owner.OnRefreshNotification();
                }
            }
        }

        public string DisplayName
        {
            get { return this.displayName; }
        }

        public string Description
        {
            get { return this.description; }
        }

        /// <summary>
        /// The category as the grid sorts it: a higher order comes first.
        /// </summary>
        public string Category
        {
            get { return new string('\t', this.categoryOrder) + this.category; }
        }

        public object Bottom
        {
            get { return this.bottom; }
            set { this.bottom = value; }
        }

        public object Up
        {
            get { return this.up; }
            set { this.up = value; }
        }

        public object CoarseStep
        {
            get { return this.coarseStep; }
        }

        public object FineStep
        {
            get { return this.fineStep; }
        }

        public string Format
        {
            get { return this.format; }
        }

        /// <summary>
        /// The values an enum setting offers; all of the enum's when null.
        /// </summary>
        public object[] AllowedEnumValues
        {
            get
            {
                return this.allowedEnumValues;
            }
            set
            {
                this.allowedEnumValues = value;
                this.owner.OnRefreshNotification();
            }
        }

        public Type TypeConverter
        {
            get { return this.typeConverter; }
        }

        public TypeConverter Converter
        {
            get { return this.converter; }
        }

        public void SetDisplayName(string name)
        {
            this.displayName = name;
            this.owner.OnRefreshNotification();
        }

        public void SetDescription(string text)
        {
            this.description = text;
            this.owner.OnRefreshNotification();
        }

        /// <summary>
        /// Moves the setting to another category, given by its text, its resource key and its
        /// order.
        /// </summary>
        public void ChangeCategory(string text, string key, int order)
        {
            this.category = text;
            this.categoryKey = key;
            this.categoryOrder = order;
            this.owner.OnRefreshNotification();
        }

        internal void Translate()
        {
            if (this.translation == null)
            {
                return;
            }
            Assembly assembly = this.owner.GetType().Assembly;
            if (this.translation.NameKey != null)
            {
                this.displayName = Setting.GetText(assembly, this.translation.Resource, this.translation.NameKey);
            }
            if (this.categoryKey != null)
            {
                this.category = Setting.GetText(assembly, this.translation.Resource, this.categoryKey);
            }
            if (this.translation.DescriptionKey != null)
            {
                this.description = Setting.GetText(assembly, this.translation.Resource, this.translation.DescriptionKey);
            }
        }
    }

    /// <summary>
    /// A setting as the property grid sees it.
    /// </summary>
    internal class SettingPropertyDescriptor : PropertyDescriptor
    {
        private SettingModifier modifier;

        public SettingPropertyDescriptor(SettingModifier modifier)
            : base(modifier.Name, null)
        {
            this.modifier = modifier;
        }

        public SettingModifier Modifier
        {
            get { return this.modifier; }
        }

        public override Type ComponentType
        {
            get { return typeof(Setting); }
        }

        public override bool IsReadOnly
        {
            get { return this.modifier.ReadOnly; }
        }

        public override Type PropertyType
        {
            get { return this.modifier.PropertyType; }
        }

        public override string DisplayName
        {
            get { return this.modifier.DisplayName; }
        }

        public override string Description
        {
            get { return this.modifier.Description; }
        }

        public override string Category
        {
            get { return this.modifier.Category; }
        }

        public override TypeConverter Converter
        {
            get { return this.modifier.Converter != null ? this.modifier.Converter : base.Converter; }
        }

        public override bool CanResetValue(object component)
        {
            return this.modifier.DefaultValue != null && !this.modifier.ReadOnly;
        }

        public override object GetValue(object component)
        {
            return this.modifier.Value;
        }

        public override void ResetValue(object component)
        {
            this.modifier.Value = this.modifier.DefaultValue;
        }

        /// <summary>
        /// A refused value is reported to the user and leaves the setting as it was.
        /// </summary>
        public override void SetValue(object component, object value)
        {
            try
            {
                this.modifier.Value = value;
            }
            catch (ArgumentOutOfRangeException e)
            {
                System.Windows.Forms.MessageBox.Show(e.Message.Split('\n')[0], this.modifier.DisplayName,
                    System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
            }
        }

        public override bool ShouldSerializeValue(object component)
        {
            return !object.Equals(this.modifier.Value, this.modifier.DefaultValue);
        }
    }
    #endregion

    #region Converters
    /// <summary>
    /// A converter that the mouse wheel steps.
    /// </summary>
    public interface IStepConverter
    {
        void MouseWheel(int delta, int x, int y, bool logarithmic, SettingModifier modifier);
    }

    /// <summary>
    /// Text and number in the setting's Validation format; the wheel steps by the fine step, or
    /// the coarse one with logarithmic, within the bounds.
    /// </summary>
    public abstract class NumberTypeConverter : TypeConverter, IStepConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string)
            {
                return this.Parse(((string)value).Trim(), culture);
            }
            return base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            SettingPropertyDescriptor descriptor = context == null ? null : context.PropertyDescriptor as SettingPropertyDescriptor;
            if (destinationType == typeof(string) && value is IFormattable)
            {
                return ((IFormattable)value).ToString(descriptor == null ? null : descriptor.Modifier.Format, culture);
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        /// <summary>
        /// Moves the value by delta steps, kept within Bottom..Up.
        /// </summary>
        public void MouseWheel(int delta, int x, int y, bool logarithmic, SettingModifier modifier)
        {
            object step = logarithmic ? modifier.CoarseStep : modifier.FineStep;
            double result = Math.Round(Convert.ToDouble(modifier.Value) + delta * Convert.ToDouble(step == null ? 1 : step), 6);
            if (modifier.Bottom != null)
            {
                result = Math.Max(result, Convert.ToDouble(modifier.Bottom));
            }
            if (modifier.Up != null)
            {
                result = Math.Min(result, Convert.ToDouble(modifier.Up));
            }
            modifier.Value = this.FromDouble(result);
        }

        protected abstract object Parse(string text, CultureInfo culture);

        protected abstract object FromDouble(double value);
    }

    public class FloatTypeConverter : NumberTypeConverter
    {
        protected override object Parse(string text, CultureInfo culture)
        {
            return float.Parse(text, NumberStyles.Float, culture);
        }

        protected override object FromDouble(double value)
        {
            return (float)value;
        }
    }

    public class IntTypeConverter : NumberTypeConverter
    {
        protected override object Parse(string text, CultureInfo culture)
        {
            return int.Parse(text, NumberStyles.Integer, culture);
        }

        protected override object FromDouble(double value)
        {
            return (int)Math.Round(value);
        }
    }

    /// <summary>
    /// A drop-down of the setting's allowed enum values, each shown by the text of its Translation
    /// attribute where it has one.
    /// </summary>
    public class EnumerationConverter : EnumConverter
    {
        public EnumerationConverter(Type type)
            : base(type)
        {
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return true;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            SettingPropertyDescriptor descriptor = context == null ? null : context.PropertyDescriptor as SettingPropertyDescriptor;
            if (descriptor != null && descriptor.Modifier.AllowedEnumValues != null)
            {
                return new StandardValuesCollection(descriptor.Modifier.AllowedEnumValues);
            }
            return new StandardValuesCollection(Enum.GetValues(this.EnumType));
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value != null && value.GetType() == this.EnumType)
            {
                return this.TextOf(value);
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string)
            {
                foreach (object member in Enum.GetValues(this.EnumType))
                {
                    if (this.TextOf(member) == (string)value)
                    {
                        return member;
                    }
                }
            }
            return base.ConvertFrom(context, culture, value);
        }

        private string TextOf(object member)
        {
            FieldInfo field = this.EnumType.GetField(member.ToString());
            if (field != null)
            {
                foreach (TranslationAttribute translation in field.GetCustomAttributes(typeof(TranslationAttribute), false))
                {
                    return Setting.GetText(this.EnumType.Assembly, translation.Resource, translation.NameKey);
                }
            }
            return member.ToString();
        }
    }
    #endregion
}
