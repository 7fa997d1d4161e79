/*
 * Provides a file upload control whose visible parts are a label styled as a button and a
 * read-only text box for the chosen file name, with the real file input hidden. The elements are
 * linked by ids: Id for the file input and "filename_" + Id for the name box. Keyboard and change
 * handling are plain JavaScript attribute strings, and OnInitializedAsync loads the script and
 * stylesheet those strings rely on. A small class carrying a file's id, name and bytes is declared
 * alongside.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using MitaLix.Common.Client.Blazor.Components.CustomForms.Controls.Entities;
using MitaLix.Common.Client.Blazor.Entity.CustomForms;
using MitaLix.Common.Client.Blazor.Entity.CustomForms.Adapters;
using MitaLix.Common.Client.Blazor.Entity.CustomForms.Controls;
using MitaLix.Common.Client.Blazor.Entity.CustomForms.Enums;
using Microsoft.Extensions.Primitives;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;

namespace MitaLix.Common.Client.Blazor.Components.CustomForms.Controls.DataHolding.FileChooser
{
    /// <summary>
    /// Carries one file's identifier, name and raw content bytes.
    /// </summary>
    public class FileChooserFileToUpload
    {
        public string FileId { get; set; }
        public string FileName { get; set; }
        public byte[] FileBytes { get; set; }
    }

    public class CmpFileChooser : CmpCustomDataHoldingBase, ICustomControl, ICustomControlDataHolding
    {
        #region RenderTree
        /// <summary>
        /// The label's for attribute targets the hidden file input, so activating the label opens
        /// the browser's file picker.
        /// </summary>
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.OpenElement(0, "div");
            __builder.AddAttribute(1, "class", "form-group");
            __builder.AddAttribute(2, "style", "display: " + (IsHidden ? "none" : "normal"));
            __builder.AddMarkupContent(3, "\r\n    ");
            __builder.OpenElement(4, "label");
            __builder.AddAttribute(5, "for", Id);
            __builder.AddAttribute(6, "style", "display:revert;");
            __builder.AddMarkupContent(7, "\r\n        ");
            __builder.OpenElement(8, "span");
            __builder.AddAttribute(9, "role", "button");
            __builder.AddAttribute(10, "class", "uploadbutton");
            // aria-controls names the read-only text box that shows the chosen file name.
            __builder.AddAttribute(11, "aria-controls", "filename_" + Id);
            __builder.AddAttribute(12, "tabindex", "0");
            // These are string attributes rather than .NET callbacks, so the browser runs them as
            // inline script. Each passes the key event and the hidden file input, located by Id.
            __builder.AddAttribute(13, "onkeypress", "OnUploadLabelKeyUpKeyPress(event, document.getElementById('" + Id + "'));");
            __builder.AddAttribute(14, "onkeyup", "OnUploadLabelKeyUpKeyPress(event, document.getElementById('" + Id + "'));");
            __builder.AddMarkupContent(15, "\r\n            ");
            __builder.AddContent(16, Caption);
            __builder.AddMarkupContent(17, "\r\n        ");
            __builder.CloseElement();
            __builder.AddMarkupContent(18, "\r\n    ");
            __builder.CloseElement();
            __builder.AddMarkupContent(19, "\r\n    ");
            __builder.OpenElement(20, "input");
            __builder.AddAttribute(21, "type", "file");
            __builder.AddAttribute(22, "class", _validationClass);
            // The native input is hidden. The user reaches it only through the label above or the
            // key handlers on the button span.
            __builder.AddAttribute(23, "style", "display:none;");
            __builder.AddAttribute(24, "id", Id);
            // Inline script hands both the file input and the name box to OnUploadFileInputChange,
            // which is defined in the script loaded at initialization.
            __builder.AddAttribute(25, "onchange", "OnUploadFileInputChange(this,document.getElementById('filename_" + Id + "'));");
            __builder.CloseElement();
            __builder.AddMarkupContent(26, "\r\n    ");
            __builder.OpenElement(27, "label");
            __builder.AddAttribute(28, "for", "filename_" + Id);
            __builder.AddAttribute(29, "class", "uploadhide");
            // A label for the name box with the uploadhide class, which comes from the loaded
            // stylesheet.
            __builder.AddMarkupContent(30, "\r\n        uploaded file\r\n    ");
            __builder.CloseElement();
            __builder.AddMarkupContent(31, "\r\n    ");
            __builder.OpenElement(32, "input");
            __builder.AddAttribute(33, "type", "text");
            __builder.AddAttribute(34, "class", "uploadtext");
            __builder.AddAttribute(35, "id", "filename_" + Id);
            __builder.AddAttribute(36, "autocomplete", "off");
            // Read-only, so the name box only ever shows what the script puts there.
            __builder.AddAttribute(37, "readonly", true);
            __builder.AddAttribute(38, "placeholder", "no file uploaded");
            __builder.CloseElement();
            __builder.AddMarkupContent(39, "\r\n");
            __builder.CloseElement();
        }
        #endregion
        #region Public
        public IList<CustomValidationErrorModel> ValidateControl(bool updateUi)
        {
            return null;
        }

        protected override async Task OnInitializedAsync()
        {
            // The stylesheet and then the script are loaded one after the other through
            // jsFunctionsCore. The inline handlers rendered above depend on that script being
            // present.
            await jsRuntime.InvokeVoidAsync("jsFunctionsCore.loadCss", "_content/Common.Client.Blazor.Components/css/CustomForms/Controls/DataHolding/cmpfilechooser.css");
            await jsRuntime.InvokeVoidAsync("jsFunctionsCore.loadJavascript", "_content/Common.Client.Blazor.Components/js/CustomForms/Controls/DataHolding/cmpfilechooser.js");
        }
        #endregion Public
        #region Private functions

        private string DeserializeValue(string ser)
        {
            return null;
        }

        private string SerializeValue(string val)
        {
            return null;
        }
        #endregion Private functions
        #region Accessors

        [Parameter]
        public string ControlValue 
        {
            get { return SerializeValue(null); }
            set { }
        }

        [Inject]
        private IJSRuntime jsRuntime { get; set; }

        public bool HasChanged => false;
        #endregion Accessors
    }
}
