/*
 * Maps a form control model to the Blazor component type that renders it, as an extension on
 * CustomControlBaseModel. The model's runtime type is tested against each known model in turn and
 * the first hit decides; an unlisted model throws.
 */
using System;
using MitaLix.Common.Client.Blazor.Entity.CustomForms;
using MitaLix.Common.Client.Blazor.Entity.CustomForms.Controls;

namespace MitaLix.Common.Client.Blazor.Components.CustomForms.Controls.Entities
{
    public static class CustomControlTypeMapper
    {
        public static Type GetCustomControlType(this CustomControlBaseModel control)
        {
            // type.IsAssignableFrom(typeof(X)) holds when the runtime type is X or a base of X, so
            // a subclass of a listed model matches none of these and reaches the throw, while a
            // shared base type takes the first listed model derived from it.
            Type type = control.GetType();

            // Data Holding controls
            if (type.IsAssignableFrom(typeof(CustomControlCheckBoxModel)))
                return typeof(DataHolding.CheckBox.CmpCheckBox);

            if (type.IsAssignableFrom(typeof(CustomControlDatePickerModel)))
                return typeof(DataHolding.DatePicker.CmpDatePicker);

            if (type.IsAssignableFrom(typeof(CustomControlDropListModel)))
                return typeof(DataHolding.DropList.CmpDropList);

            if (type.IsAssignableFrom(typeof(CustomControlFileChooserModel)))
                return typeof(DataHolding.FileChooser.CmpFileChooser);

            if (type.IsAssignableFrom(typeof(CustomControlRadioGroupModel)))
                return typeof(DataHolding.RadioGroup.CmpRadioGroup);

            if (type.IsAssignableFrom(typeof(CustomControlTextAreaModel)))
                return typeof(DataHolding.TextArea.CmpTextArea);

            if (type.IsAssignableFrom(typeof(CustomControlTextBoxModel)))
                return typeof(DataHolding.TextBox.CmpTextBox);

            // Layout controls
            if (type.IsAssignableFrom(typeof(CustomControlPanelModel)))
                return typeof(Layout.CmpPanel);

            // A null control fails earlier, with a NullReferenceException at GetType.
            throw new Exception("Undefined control: " + control.GetType().ToString());
        }
    }
}
