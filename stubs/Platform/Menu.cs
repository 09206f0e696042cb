// Stand-in for the maker's GUI components (namespace RaltaLia.Windows.GuiComponents): a main menu
// whose items carry command ids and report them to the module form.
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using RaltaLia.Windows.Forms;

namespace RaltaLia.Windows.GuiComponents
{
    /// <summary>
    /// The command id of a menu item.
    /// </summary>
    public class LVModuleMenuEventArgs : EventArgs
    {
        private string id;

        public LVModuleMenuEventArgs(string id)
        {
            this.id = id;
        }

        public string Id
        {
            get { return this.id; }
        }
    }

    /// <summary>
    /// Holds the command id of each menu item.
    /// </summary>
    public class LVIdPropertyProvider : Component
    {
        private Hashtable ids = new Hashtable();

        public LVIdPropertyProvider(IContainer container)
        {
            container.Add(this);
        }

        public void SetId(object component, string id)
        {
            this.ids[component] = id;
        }

        public string GetId(object component)
        {
            return (string)this.ids[component];
        }
    }

    /// <summary>
    /// A main menu that reports to its LVModuleForm: a click on an item with an id calls
    /// OnMenuItemClick, the opening of a top menu calls OnMenuPopUp.
    /// </summary>
    public class LVModuleMenu : MainMenu
    {
        public LVIdPropertyProvider IdProvider { get; set; }

        public void EnableItemEvents()
        {
            foreach (MenuItem top in this.MenuItems)
            {
                top.Popup += new EventHandler(this.OnPopup);
                this.EnableClicks(top);
            }
        }

        private void EnableClicks(MenuItem item)
        {
            foreach (MenuItem child in item.MenuItems)
            {
                child.Click += new EventHandler(this.OnClick);
                this.EnableClicks(child);
            }
        }

        private void OnClick(object sender, EventArgs e)
        {
            string id = this.IdProvider.GetId(sender);
            LVModuleForm form = this.GetForm() as LVModuleForm;
            if (id != null && form != null)
            {
                form.RaiseMenuItemClick(sender, new LVModuleMenuEventArgs(id));
            }
        }

        private void OnPopup(object sender, EventArgs e)
        {
            LVModuleForm form = this.GetForm() as LVModuleForm;
            if (form != null)
            {
                form.RaiseMenuPopUp(sender, new LVModuleMenuEventArgs(this.IdProvider.GetId(sender)));
            }
        }
    }
}
