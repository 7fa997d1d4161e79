/*
 * bUnit tests for CmpCustomForm and the controls it renders, each test building a model tree and
 * its stored values through small helpers. They check that stored values fill every kind of
 * control, that conditional display rules hide and show targets from both stored values and edits,
 * and what CollectFormValues, ValidateFormAsync and ResetForm return and render. The setup in the
 * constructor runs for each test, since xUnit creates a new instance of the class per test.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Bunit;
using Microsoft.Extensions.DependencyInjection;
using MitaLix.Common.Client.Blazor.Components.CustomForms.Controls;
using MitaLix.Common.Client.Blazor.Components.CustomForms.Controls.DataHolding.CheckBox;
using MitaLix.Common.Client.Blazor.Components.CustomForms.Controls.DataHolding.DatePicker;
using MitaLix.Common.Client.Blazor.Components.CustomForms.Controls.DataHolding.DropList;
using MitaLix.Common.Client.Blazor.Components.CustomForms.Controls.DataHolding.FileChooser;
using MitaLix.Common.Client.Blazor.Components.CustomForms.Controls.DataHolding.RadioGroup;
using MitaLix.Common.Client.Blazor.Components.CustomForms.Controls.DataHolding.TextArea;
using MitaLix.Common.Client.Blazor.Components.CustomForms.Controls.DataHolding.TextBox;
using MitaLix.Common.Client.Blazor.Entity.CustomForms;
using MitaLix.Common.Client.Blazor.Entity.CustomForms.Controls;
using Xunit;

public class CustomFormTests : BunitContext
{
    public CustomFormTests()
    {
        // Loose mode records the JavaScript calls controls make without a planned result for each;
        // the file chooser test reads those records.
        JSInterop.Mode = JSRuntimeMode.Loose;
        // Made available for any component the form renders that injects an HttpClient.
        Services.AddSingleton(new HttpClient());
    }

    /// <summary>
    /// Built fresh on each call, so controls never share a validation list.
    /// </summary>
    private static List<CustomControlValidationModel> Required() => new List<CustomControlValidationModel> { new CustomControlValidationModel { IsRequired = true } };

    /// <summary>
    /// Each caption is its id upper-cased, so Items("d1") gives an item with Id d1 and Caption D1;
    /// the tests look items up by id.
    /// </summary>
    private static CustomItemListModel Items(params string[] ids) =>
        new CustomItemListModel { Items = ids.Select(id => new CustomListItemModel { Id = id, Caption = id.ToUpper() }).ToList() };

    /// <summary>
    /// Wraps the controls in a root panel captioned Main, whose card header the first test expects.
    /// </summary>
    private static List<CustomControlBaseModel> Panel(params CustomControlBaseModel[] controls) =>
        new List<CustomControlBaseModel> { new CustomControlPanelModel { Caption = "Main", Children = controls.ToList() } };

    /// <summary>
    /// Pairs the arguments in order: Values("a", "1", "b", "2") gives a=1 and b=2; integer division
    /// drops an odd trailing argument.
    /// </summary>
    private static List<CtrlWithValueModel> Values(params string[] idsAndValues) =>
        Enumerable.Range(0, idsAndValues.Length / 2).Select(i => new CtrlWithValueModel(idsAndValues[2 * i], idsAndValues[2 * i + 1])).ToList();

    private IRenderedComponent<CmpCustomForm> RenderForm(IList<CustomControlBaseModel> controls, IList<CtrlWithValueModel> values) =>
        Render<CmpCustomForm>(ps => ps.Add(p => p.FormControls, controls).Add(p => p.FormValues, values));

    /// <summary>
    /// Reads visibility from the nearest ancestor div with a style attribute; only the exact text
    /// display: none counts as hidden.
    /// </summary>
    private static bool IsShown(IRenderedComponent<CmpCustomForm> cut, string id) =>
        cut.Find("#" + id).Closest("div[style]").GetAttribute("style") != "display: none";

    /// <summary>
    /// Every kind of control, in a nested panel, with the attached text boxes of the check box and radio group.
    /// </summary>
    private static List<CustomControlBaseModel> EveryControl() => Panel(
        new CustomControlTextBoxModel { Id = "tb", Caption = "Name" },
        new CustomControlPanelModel
        {
            Caption = "Inner",
            Children = new List<CustomControlBaseModel>
            {
                new CustomControlTextAreaModel { Id = "ta" },
                new CustomControlCheckBoxModel { Id = "chk", Children = new List<CustomControlBaseModel> { new CustomControlTextBoxModel { Id = "chkText" } } },
                new CustomControlDatePickerModel { Id = "date" },
                new CustomControlDropListModel { Id = "drop", ItemList = Items("d1", "d2") },
                new CustomControlRadioGroupModel { Id = "radio", ItemList = Items("r1", "r2"), Children = new List<CustomControlBaseModel> { new CustomControlTextBoxModel { Id = "radioText" } } },
                new CustomControlFileChooserModel { Id = "file", Caption = "Upload" },
            }
        });

    /// <summary>
    /// Matches EveryControl; the file chooser has no stored value, the check box is stored as the
    /// string True and the date in ISO form.
    /// </summary>
    private static List<CtrlWithValueModel> EveryValue() => Values("tb", "Ann", "ta", "long text", "chk", "True", "chkText", "beside check",
        "date", "2024-02-03", "drop", "d2", "radio", "r2", "radioText", "beside radio");

    [Fact]
    public void RendersEveryControlWithItsStoredValue()
    {
        var cut = RenderForm(EveryControl(), EveryValue());

        // The selector skips headers whose style contains none, so only visible panels count, the
        // outer one before the inner one.
        Assert.Equal(new[] { "Main", "Inner" }, cut.FindAll(".card-header:not([style*=none])").Select(h => h.TextContent));
        Assert.Equal("Ann", cut.Find("#tb").GetAttribute("value"));
        Assert.Equal("long text", cut.Find("#ta").GetAttribute("value"));
        // The stored string True renders as a checked box.
        Assert.True(cut.Find("#chk").HasAttribute("checked"));
        Assert.Equal("beside check", cut.Find("#chkText").GetAttribute("value"));
        Assert.Equal("2024-02-03", cut.Find("#date").GetAttribute("value"));
        Assert.Equal("d2", cut.Find("#drop").GetAttribute("value"));
        // Each radio item's input carries the item's id, so r1 and r2 are found directly and only
        // r2, the stored value, is checked.
        Assert.False(cut.Find("#r1").HasAttribute("checked"));
        Assert.True(cut.Find("#r2").HasAttribute("checked"));
        Assert.Equal("beside radio", cut.Find("#radioText").GetAttribute("value"));
        // The file chooser shows its Caption on its upload button.
        Assert.Equal("Upload", cut.Find(".uploadbutton").TextContent.Trim());
    }

    /// <summary>
    /// Straight in the form, not in a panel of its own: the root panel alone carries the callbacks.
    /// </summary>
    private static List<CustomControlBaseModel> CheckHidesTextArea() => new List<CustomControlBaseModel>
        {
            new CustomControlCheckBoxModel
            {
                Id = "chk",
                ConditionalDisplayRule = new CustomConditionalDisplayRuleModel
                {
                    Targets = new List<CustomConditionalDisplayTargetModel>
                    {
                        new CustomConditionalDisplayTargetModel
                        {
                            // The only rule hides the text area when the check box value is True;
                            // any other value matches no rule and falls back to DefaultIsVisible,
                            // so it is shown.
                            ControlId = "ta",
                            DefaultIsVisible = true,
                            Rules = new List<CustomConditionalDisplayTargetRuleModel> { new CustomConditionalDisplayTargetRuleModel { Value = "True", IsVisible = false } }
                        }
                    }
                }
            },
            new CustomControlTextAreaModel { Id = "ta" }
        };

    [Fact]
    public void StoredValueSetsInitialVisibilityAndEditsChangeIt()
    {
        // The stored True hides the target before any edit is made.
        var cut = RenderForm(CheckHidesTextArea(), Values("chk", "True"));
        Assert.False(IsShown(cut, "ta"));

        // Unchecking makes the value False, which matches no rule, so the default shows the text
        // area again.
        cut.Find("#chk").Change(false);
        Assert.True(IsShown(cut, "ta"));

        cut.Find("#chk").Change(true);
        Assert.False(IsShown(cut, "ta"));
    }

    [Fact]
    public void CollectFormValuesGivesTheChangedOrAllValuesOfVisibleControls()
    {
        var cut = RenderForm(Panel(
            new CustomControlTextBoxModel { Id = "a" },
            new CustomControlTextBoxModel { Id = "b" },
            new CustomControlTextBoxModel { Id = "hidden", IsHidden = true }), Values("a", "1", "b", "2", "hidden", "3"));

        // Only b is edited: the default call returns just b, while false returns every visible
        // value, and the IsHidden control is left out of both.
        cut.Find("#b").Change("22");

        Assert.Equal(new[] { ("b", "22") }, cut.Instance.CollectFormValues().Select(v => (v.Id, v.Value)));
        Assert.Equal(new[] { ("a", "1"), ("b", "22") }, cut.Instance.CollectFormValues(false).Select(v => (v.Id, v.Value)));
    }

    [Fact]
    public async Task ValidateFormAsyncFailsEachEmptyRequiredVisibleControlAndShowsItsError()
    {
        var cut = RenderForm(Panel(
            new CustomControlTextBoxModel { Id = "tb", Validations = Required() },
            new CustomControlTextAreaModel { Id = "ta", Validations = Required() },
            new CustomControlCheckBoxModel { Id = "chk", Validations = Required() },
            new CustomControlDatePickerModel { Id = "date", Validations = Required() },
            new CustomControlDropListModel { Id = "drop", ItemList = Items("d1"), Validations = Required() },
            new CustomControlTextBoxModel { Id = "filled", Validations = Required() },
            new CustomControlTextBoxModel { Id = "hidden", IsHidden = true, Validations = Required() }), Values("tb", "  ", "filled", "x"));

        // Expected: tb holds only spaces and counts as empty, ta, chk, date and drop have no
        // value, filled passes and hidden is skipped, giving 5 of the 7.
        var errors = await cut.Instance.ValidateFormAsync();

        Assert.Equal(5, errors.Count);
        Assert.All(errors, e => Assert.True(e.ValidationInfo.IsRequired));
        // The errors appear through a later render, so the markup is retried until it shows them.
        cut.WaitForAssertion(() =>
        {
            // The date picker counts among the five errors but its markup is not checked here.
            foreach (var id in new[] { "tb", "ta", "chk", "drop" })
            {
                Assert.Contains("is-invalid", cut.Find("#" + id).ClassName);
                // Each message sits in an .invalid-feedback element under the same parent as its
                // control.
                Assert.Equal("This field is required", cut.Find("#" + id).ParentElement.QuerySelector(".invalid-feedback").TextContent);
            }
        });
        Assert.DoesNotContain("is-invalid", cut.Find("#filled").ClassName);
        Assert.DoesNotContain("is-invalid", cut.Find("#hidden").ClassName);
    }

    [Fact]
    public void ResetFormShowsTheNewValues()
    {
        var cut = RenderForm(EveryControl(), EveryValue());
        // This edit must not survive the reset.
        cut.Find("#tb").Change("typed");

        // The new values leave out chk, so the box ends unchecked despite the earlier stored True.
        cut.Instance.ResetForm(EveryControl(), Values("tb", "Bob", "chkText", "new check text", "drop", "d1", "radio", "r1"));

        // The reset shows up through a later render, so the first check waits for it.
        cut.WaitForAssertion(() => Assert.Equal("Bob", cut.Find("#tb").GetAttribute("value")));
        Assert.False(cut.Find("#chk").HasAttribute("checked"));
        Assert.Equal("new check text", cut.Find("#chkText").GetAttribute("value"));
        Assert.Equal("d1", cut.Find("#drop").GetAttribute("value"));
        Assert.True(cut.Find("#r1").HasAttribute("checked"));
        // Right after a reset nothing counts as changed, so the default CollectFormValues returns
        // nothing although tb was edited before.
        Assert.Empty(cut.Instance.CollectFormValues());
    }

    [Fact]
    public void ResetFormComputesTheNewControlsVisibilityFromTheNewValues()
    {
        var cut = RenderForm(CheckHidesTextArea(), Values("chk", "False"));
        Assert.True(IsShown(cut, "ta"));

        cut.Instance.ResetForm(CheckHidesTextArea(), Values("chk", "True"));

        // Visibility is recomputed from the new True, so the text area that was shown becomes
        // hidden.
        cut.WaitForAssertion(() => Assert.False(IsShown(cut, "ta")));
    }

    [Fact]
    public void DatePickerKeepsIsoDatesUnderANonGregorianCulture()
    {
        var culture = CultureInfo.CurrentCulture;
        // th-TH uses the Thai Buddhist calendar, where 2024 is the year 2567, so formatting dates
        // with the current culture would change the stored text.
        CultureInfo.CurrentCulture = new CultureInfo("th-TH");
        try
        {
            var cut = RenderForm(Panel(new CustomControlDatePickerModel { Id = "date" }), Values("date", "2024-02-03"));
            Assert.Equal("2024-02-03", cut.Find("#date").GetAttribute("value"));

            // The edited date must also come back in ISO form, not in Thai years.
            cut.Find("#date").Change("2025-01-02");
            // Single also shows that no other control reports a change.
            Assert.Equal("2025-01-02", cut.Instance.CollectFormValues().Single().Value);
        }
        finally
        {
            // Restoring the culture in finally keeps it from leaking into later tests on the same
            // thread.
            CultureInfo.CurrentCulture = culture;
        }
    }

    [Fact]
    public void UserEditsUpdateControlValueAndHasChangedAgainstTheInitialValue()
    {
        var cut = RenderForm(EveryControl(), EveryValue());

        cut.Find("#tb").Change("Bea");
        cut.Find("#ta").Change("short");
        cut.Find("#chk").Change(false);
        cut.Find("#date").Change("2025-01-02");
        cut.Find("#drop").Change("d1");
        // A radio group is changed through the input of the item being chosen.
        cut.Find("#r1").Change("r1");

        // The check box reports the string False and the date comes back in ISO form.
        Assert.Equal(new[] { ("tb", "Bea"), ("ta", "short"), ("chk", "False"), ("date", "2025-01-02"), ("drop", "d1"), ("radio", "r1") },
            cut.Instance.CollectFormValues().Select(v => (v.Id, v.Value)));

        cut.Find("#tb").Change("Ann");
        // First() is tb, the first text box in the tree; typing its stored Ann back clears
        // HasChanged, since it compares with the initial value and not with the previous edit.
        Assert.False(cut.FindComponents<CmpTextBox>().First().Instance.HasChanged);
    }

    [Fact]
    public void AnEditThatEmptiesARequiredControlShowsItsError()
    {
        var cut = RenderForm(Panel(new CustomControlTextBoxModel { Id = "tb", Validations = Required() }), Values("tb", "Ann"));

        // Validation also runs on an edit, not only through ValidateFormAsync, and a valid edit
        // removes the class again.
        cut.Find("#tb").Change("");

        Assert.Contains("is-invalid", cut.Find("#tb").ClassName);
        cut.Find("#tb").Change("Bea");
        Assert.DoesNotContain("is-invalid", cut.Find("#tb").ClassName);
    }

    [Fact]
    public void AValueNotInTheItemListReadsAsNoSelection()
    {
        // zz matches no item in either list.
        var cut = RenderForm(EveryControl(), Values("drop", "zz", "radio", "zz"));

        // An unknown value reads as null rather than the raw string, and is not counted as a
        // change against the stored zz.
        Assert.Null(cut.FindComponent<CmpDropList>().Instance.ControlValue);
        Assert.False(cut.FindComponent<CmpDropList>().Instance.HasChanged);
        Assert.Null(cut.FindComponent<CmpRadioGroup>().Instance.ControlValue);
        Assert.False(cut.FindComponent<CmpRadioGroup>().Instance.HasChanged);
        // No radio input of either group is checked.
        Assert.Empty(cut.FindAll("input[type=radio][checked]"));
    }

    [Fact]
    public void FileChooserRendersItsButtonAndLoadsItsStylesheetAndScript()
    {
        // Rendered on its own, outside any form.
        var cut = Render<CmpFileChooser>(ps => ps.Add(p => p.ControlInfo, new CustomControlFileChooserModel { Id = "file", Caption = "Upload" }));

        Assert.Equal("Upload", cut.Find("span.uploadbutton[role=button]").TextContent.Trim());
        Assert.Equal("file", cut.Find("input[type=file]").Id);
        // Only the endings of the asset paths are checked, so any path prefix before them is
        // accepted.
        Assert.EndsWith("/cmpfilechooser.css", (string)JSInterop.VerifyInvoke("jsFunctionsCore.loadCss").Arguments[0]);
        Assert.EndsWith("/cmpfilechooser.js", (string)JSInterop.VerifyInvoke("jsFunctionsCore.loadJavascript").Arguments[0]);
    }
}
