using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using DravoVanSoftware.Common.Data.Fitness;
using DravoVanSoftware.Common.Data.Fitness.CustomData;

namespace DravoVanSoftware.Common.Visuals.Fitness.CustomData
{
    //
    // UI elements are implemented by handlers, which can either be internal to
    // the app or implemented by a plugin.
    //
    // In the app case, each custom data type should have a handler registered
    // by CustomDataTypeUI.Instance.SetUIHandler().  
    //
    // In the plugin case, the plugin should implement a PluginCustomDataTypeUI
    // class with a public static Instance property, return the CustomDataTypeUI.Instance
    // property when the system asks for the PluginCustomDataTypeUI.Instance, and
    // call CustomDataTypeUI.Instance.SetUIHandler() to register handlers for its
    // custom data types.  (PluginCustomDataTypeUI has to be named that way because
    // of way C# does templatized static methods.)
    //
    public class CustomDataTypeUI
    {
        /// <summary>
        /// One handler serves every field of a data type, because handlers are looked up by data
        /// type Id. Per-field differences come through the field definition argument.
        /// </summary>
        public interface IUIHandler
        {
            // Return a settings control, which will be embedded in the detail view for this field
            IDetailPage CreateOptionsPageControl(ISelectionProvider selectionProvider);
            // Return a control suitable for editing, in the form of a text box etc., to handle editing
            // of the given field
            Control CreateEditorControl(ICustomDataFieldDefinition fieldDefinition);
            // Take the values of the given (edit object) collection and place the values
            // into the given editor embedded control.
            void SetEditorObject(ICustomDataFieldDefinition fieldDefinition, Control control, ICustomDataValueCollection valueCollection);
            // The default width of a custom field, given the field
            int ListDefaultWidth(ICustomDataFieldDefinition fieldDefinition);
            // How this field's column text gets aligned in the list view
            StringAlignment ListDefaultTextAlign(ICustomDataFieldDefinition fieldDefinition);
            // Return the string displayed in this item's column in the main list view, given an item to get data from.  The
            // clipboardFormat setting determines whether to display with units or not.
            string ListItemText(ICustomDataFieldDefinition fieldDefinition, ICustomDataValueCollection item, bool clipboardFormat);
            // Group key for this field: anything with the same group key will get grouped together.
            // Returns an empty string if no grouping is required.
            string ListGroupText(ICustomDataFieldDefinition fieldDefinition, IEnumerable<ICustomDataValueCollection> items, bool clipboardFormat);
        }

        // Need a singleton instance of this for each UI implementation to hook into
        //
        // Note: we can't technically condense this to a single CustomDataTypeUI implementation since the way C# templatizes
        // static methods, which the Instance property technically is, is different for each assembly.  This singleton also
        // has to be in each assembly.
        private static CustomDataTypeUI instance;
        /// <summary>
        /// Built on first read and kept from then on.
        /// </summary>
        public static CustomDataTypeUI Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new CustomDataTypeUI();
                }
                return instance;
            }
        }

        // Keep track of the Id->class mapping, so we can correctly lookup the class for a given field.
        // Note that the key is by Guid, not by data type itself, so that it works for both app data types
        // and plugins (where we won't have a single ICustomDataFieldDataType implementation to hand out)
        private IDictionary<Guid, IUIHandler> handlers = new Dictionary<Guid, IUIHandler>();
        /// <summary>
        /// Replaces any handler already stored for the same Id, so the last registration wins. Data
        /// type objects that share an Id share one handler.
        /// </summary>
        public void SetUIHandler(ICustomDataFieldDataType dataType, IUIHandler handler)
        {
            if (handlers.ContainsKey(dataType.Id))
            {
                handlers.Remove(dataType.Id);
            }
            handlers[dataType.Id] = handler;
        }
        /// <summary>
        /// Returns null for a type with no registered handler; callers must test for it before use.
        /// </summary>
        public IUIHandler GetUIHandler(ICustomDataFieldDataType dataType)
        {
            if (handlers.ContainsKey(dataType.Id))
            {
                return handlers[dataType.Id];
            }
            return null;
        }

        /// <summary>
        /// Private, so Instance is the only way to reach the registry and its handlers.
        /// </summary>
        private CustomDataTypeUI() { }
    }
}
