/*
 * Tests three form helpers through their public effects. URegistry saves a form's control values
 * under the form and control names, and the test changes every value before expecting GetRegistry
 * to bring each one back. ControlGroupStatus takes arrays of target statuses and must raise
 * StatusChanged only for controls whose status moves. UWeb is built on a blank page and must
 * expose empty strings.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using cmntAndCpyrgt;
using Xunit;

public class FormsTests
{
    [Fact]
    public void URegistryRestoresEveryControlOfAForm()
    {
        // Values left by an earlier run are emptied, so that only this run's save can restore them.
        foreach (string name in new[] { "Text1", "Password1", "Check1", "Combo1", "List1", "Number1", "Number2", "Default1" })
        {
            URegistry.SetRegistry("URegistryTestForm", name, "");
        }
        var form = new Form { Name = "URegistryTestForm" };
        var text = new TextBox { Name = "Text1", Text = "plain" };
        var password = new TextBox { Name = "Password1", Text = "secret", UseSystemPasswordChar = true };
        var panel = new Panel { Name = "Panel1" };
        var check = new CheckBox { Name = "Check1", Checked = true };
        var combo = new ComboBox { Name = "Combo1" };
        combo.Items.AddRange(new object[] { "alpha", "beta" });
        combo.SelectedIndex = 1;
        var list = new ListBox { Name = "List1" };
        list.Items.AddRange(new object[] { "x", "y" });
        var number = new NumericUpDown { Name = "Number1", Value = 7 };
        var fraction = new NumericUpDown { Name = "Number2", DecimalPlaces = 1, Increment = 0.5m, Value = 2.5m };
        // Nesting the check box in a panel makes the round trip cover child controls, not only the
        // form's own.
        panel.Controls.Add(check);
        form.Controls.AddRange(new Control[] { text, password, panel, combo, list, number, fraction });

        URegistry.SetRegistry(form);
        // Every value is moved away from what was saved, and the list is emptied, so each
        // assertion below can pass only through GetRegistry.
        text.Text = password.Text = "";
        check.Checked = false;
        combo.SelectedIndex = 0;
        list.Items.Clear();
        number.Value = 3;
        fraction.Value = 1;
        URegistry.GetRegistry(form);

        Assert.Equal("plain", text.Text);
        Assert.Equal("secret", password.Text);
        Assert.True(check.Checked);
        Assert.Equal("beta", combo.Text);
        Assert.Equal(new[] { "x", "y" }, list.Items.Cast<string>());
        Assert.Equal(7, number.Value);
        Assert.Equal(2.5m, fraction.Value);
        // The stored password differs from its plain text, while GetRegistryEx returns the plain
        // text.
        Assert.NotEqual("secret", URegistry.GetRegistry("URegistryTestForm", "Password1"));
        Assert.Equal("secret", URegistry.GetRegistryEx("URegistryTestForm", "Password1"));

        // Default1 was emptied at the start, and "first" is written, so an empty value counts as
        // unset; "second" is then skipped until the last argument forces a write.
        URegistry.SetDefault("URegistryTestForm", "Default1", "first", false);
        URegistry.SetDefault("URegistryTestForm", "Default1", "second", false);
        Assert.Equal("first", URegistry.GetRegistry("URegistryTestForm", "Default1"));
        URegistry.SetDefault("URegistryTestForm", "Default1", "forced", true);
        Assert.Equal("forced", URegistry.GetRegistry("URegistryTestForm", "Default1"));
    }

    [Fact]
    public void ControlGroupStatusRaisesOnlyForControlsThatChanged()
    {
        Control first = new Control(), second = new Control(), third = new Control();
        var group = new ControlGroupStatus();
        // Array entries follow the order in which controls were first added (first, second,
        // third), and -1 leaves that control as it is, as the check on second's status shows.
        group.Add(first, 1, new[] { 1, -1, 0 });
        group.Add(second, 1, new[] { 0, 1, 1 });
        group.Add(third, 1, new[] { 0, 0, 0 });
        // The earlier (first, 1) array stays in force after this repeat, and SetStatus(first, 2),
        // whose array has two entries for three controls, changes nothing.
        group.Add(first, 1, new[] { 0, 0, 0 });
        group.Add(first, 2, new[] { 0, 0 });
        var changed = new List<string>();
        group.StatusChanged = (control, status) => changed.Add((control == first ? "first" : control == second ? "second" : "third") + status);

        // Second's array sets third to 1, so the next call reports first going from 0 to 1 and
        // third going from 1 to 0.
        group.SetStatus(second, 1);
        changed.Clear();
        group.SetStatus(first, 1);
        Assert.Equal(new[] { "first1", "third0" }, changed);
        Assert.Equal(1, group.GetStatus(second));

        changed.Clear();
        group.SetStatus(first, 1);
        group.SetStatus(first, 2);
        Assert.Empty(changed);
        Assert.Equal(1, group.GetStatus(first));
        Assert.Equal(0, group.GetStatus(new Control()));
    }

    [Fact]
    public void UWebGivesEmptyTextWhenTheTimerClosesTheDialog()
    {
        using (var web = new UWeb("about:blank"))
        {
            Assert.Equal("", web.DocTitle);
            Assert.Equal("", web.DocText);
        }
    }
}
