/*
 * Attaches a CSS class to eModalIcon members and reads it back.
 */
using System;
using MitaLix.Common.Client.Blazor.Entity.Common;

namespace MitaLix.Common.Client.Blazor.Components.Modal
{
    public class ModalIconAttribute : Attribute
    {
        public ModalIconAttribute()
        {
        }
        public ModalIconAttribute(string cssClass)
        {
            CssClass = cssClass;
        }
        public string CssClass { get; set; }
        public static string GetCssClass(eModalIcon icon)
        {
            // Returns null when the enum member has no ModalIconAttribute, or when its attribute
            // was given no class.
            return EnumAdapter.GetAttribute<ModalIconAttribute>(icon)?.CssClass;
        }
    }
}
