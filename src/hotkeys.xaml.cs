/*
 * A window for recording three global hotkey combinations: area selection, active window and full
 * screen. A focused box is read-only and its KeyDown is marked handled, so its text comes from
 * AddKey, which joins modifier and key names with " + " and uses a per-box counter to allow one
 * non-modifier key. Counters load from settings on open; OK checks the three texts, saves changed
 * ones with their counters and re-registers all three hotkeys through Program.HotkeyMan.
 */
namespace QuaneFen
{
    using System;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Controls;
    
    
    /// <summary>
    /// Hotkeys
    /// </summary>
    public partial class Hotkeys : System.Windows.Window {

        /// <summary>
        /// Non-modifier keys in the active-window combo, 0 or 1; saved as ActiveCount alongside the
        /// combo.
        /// </summary>
        private int ActiveKeyCount = 0;

        private int SelectKeyCount = 0;

        private int FullKeyCount = 0;

        public Hotkeys() {
            this.InitializeComponent();
        }

        /// <summary>
        /// All three texts must differ, so two empty boxes also show the duplicate error. Only
        /// non-empty texts that differ from the stored combo are saved, each with its counter, so
        /// an empty box keeps its old setting. Settings are saved before UnRegister, and the three
        /// Register calls read the stored combos back with ids 4929 to 4931, so unchanged hotkeys
        /// are registered again too.
        /// </summary>
        private void btnOk_Click(object sender, RoutedEventArgs e) {
            try {
                if (txtActiveCombo.Text != txtFullCombo.Text && txtActiveCombo.Text != txtSelectCombo.Text && txtFullCombo.Text != txtSelectCombo.Text) {
                    if (txtActiveCombo.Text != Properties.Settings.Default.ActiveCombo && txtActiveCombo.Text.Length > 0) {
                        Properties.Settings.Default.ActiveCombo = txtActiveCombo.Text;
                        Properties.Settings.Default.ActiveCount = ActiveKeyCount;
                    }
                    
                    if (txtFullCombo.Text != Properties.Settings.Default.FullCombo && txtFullCombo.Text.Length > 0) {
                        Properties.Settings.Default.FullCombo = txtFullCombo.Text;
                        Properties.Settings.Default.FullCount = FullKeyCount;
                    }
                    
                    if (txtSelectCombo.Text != Properties.Settings.Default.SelectCombo && txtSelectCombo.Text.Length > 0) {
                        Properties.Settings.Default.SelectCombo = txtSelectCombo.Text;
                        Properties.Settings.Default.SelectCount = SelectKeyCount;
                    }
                    
                    Properties.Settings.Default.Save();
                    Program.HotkeyMan.UnRegister();
                    Program.HotkeyMan.Register(new Hotkey(Properties.Settings.Default.SelectCombo, 4929, new Hotkey.HotkeyPressedEvent(TinyFunctions.SelecteArea)));
                    Program.HotkeyMan.Register(new Hotkey(Properties.Settings.Default.ActiveCombo, 4930, new Hotkey.HotkeyPressedEvent(TinyFunctions.ActiveWindow)));
                    Program.HotkeyMan.Register(new Hotkey(Properties.Settings.Default.FullCombo, 4931, new Hotkey.HotkeyPressedEvent(TinyFunctions.FullScreen)));
                    MessageBox.Show("Hotkeys have now been changed.", "Hotkeys Saved", MessageBoxButton.OK, MessageBoxImage.Information);
                    this.Close();
                    return;
                }

                MessageBox.Show("Hotkeys can\'t use the same combination.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            catch (Exception ex) { TinyFunctions.LogError(ex, false); }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e) { this.Close(); }

        /// <summary>
        /// Counters start from the stored values, so a combo whose key is already counted refuses
        /// another key until its box is cleared.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e) {
            try {
                Program.StopProcess();
                FullKeyCount = Properties.Settings.Default.FullCount;
                SelectKeyCount = Properties.Settings.Default.SelectCount;
                ActiveKeyCount = Properties.Settings.Default.ActiveCount;
            }

            catch (Exception ex) { TinyFunctions.LogError(ex, true); }
        }
        
        /// <summary>
        /// Text and counter are reset together so a new combo can start; focus returns so the next
        /// key press is captured.
        /// </summary>
        private void imgClearFull_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
            try {
                this.txtFullCombo.Clear();
                this.FullKeyCount = 0;
                this.txtFullCombo.Focus();
            }

            catch (Exception ex) { TinyFunctions.LogError(ex, true); }
        }

        private void imgClearSelect_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
            try {
                this.txtSelectCombo.Clear();
                this.SelectKeyCount = 0;
                this.txtSelectCombo.Focus();
            }

            catch (Exception ex) { TinyFunctions.LogError(ex, true); }
        }

        private void imgClearActive_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
            try {
                this.txtActiveCombo.Clear();
                this.ActiveKeyCount = 0;
                this.txtActiveCombo.Focus();
            }

            catch (Exception ex) { TinyFunctions.LogError(ex, true); }
        }

        /// <summary>
        /// Read-only keeps typed characters out, so the text changes only through AddKey and the
        /// clear handlers; LostFocus makes the box editable again.
        /// </summary>
        private void TextBox_GotFocus(object sender, RoutedEventArgs e) {
            try {
                // Make the textbox readonly
                TextBox tb = sender as TextBox;
                tb.IsReadOnly = true;
            }

            catch (Exception ex) { TinyFunctions.LogError(ex, true); }
        }
        
        private void TextBox_LostFocus(object sender, RoutedEventArgs e) {
            try {
                // Make the textbox editable
                TextBox tb = sender as TextBox;
                tb.IsReadOnly = false;
            }

            catch (Exception ex) { TinyFunctions.LogError(ex, true); }
        }

        private void txtFullCombo_KeyDown(object sender, KeyEventArgs e) {
            try {
                e.Handled = true;
                AddKey(e, this.txtFullCombo, ref this.FullKeyCount);
            }

            catch (Exception ex) { TinyFunctions.LogError(ex, true); }
        }

        private void txtSelectCombo_KeyDown(object sender, KeyEventArgs e) {
            try {
                e.Handled = true;
                AddKey(e, this.txtSelectCombo, ref this.SelectKeyCount);
            }

            catch (Exception ex) { TinyFunctions.LogError(ex, true); }
        }

        private void txtActiveCombo_KeyDown(object sender, KeyEventArgs e) {
            try {
                e.Handled = true;
                AddKey(e, this.txtActiveCombo, ref this.ActiveKeyCount);
            }

            catch (Exception ex) { TinyFunctions.LogError(ex, true); }
        }

        /// <summary>
        /// Appends the held modifier, then the pressed key. A modifier is added only when exactly
        /// one is held (a combined set prints with a comma) and its name is not yet in the text. A
        /// key is added when it is not yet a whole token, Count is below 1 and it is not
        /// Key.System, which WPF reports while Alt is held. Example: Ctrl gives "Control"; S with
        /// Ctrl held gives "Control + S", Count 1; then Shift prints "Control, Shift" and is
        /// skipped.
        /// </summary>
        public void AddKey(KeyEventArgs e, TextBox tb, ref int Count)
        {
			try {
                // An empty box has no key recorded, whatever Count held.
                if (tb.Text.Length <= 0) Count = 0;
                    
                if (!tb.Text.Contains(e.KeyboardDevice.Modifiers.ToString())) {
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None && !e.KeyboardDevice.Modifiers.ToString().Contains(",")) {
                        if (tb.Text.Length <= 0) {
                            tb.AppendText(e.KeyboardDevice.Modifiers.ToString());
                            tb.SelectionStart = tb.Text.Length;
                        }

                        else {
                            tb.AppendText(" + " + e.KeyboardDevice.Modifiers);
                            tb.SelectionStart = tb.Text.Length;
                        }
                    }
                }
					
                if (e.Key != Key.LeftShift && e.Key != Key.LeftCtrl && e.Key != Key.LeftAlt && e.Key != Key.LWin && e.Key != Key.RightAlt && e.Key != Key.RightShift && e.Key != Key.RightCtrl && e.Key != Key.RWin){
                    // Wrapping both sides in " + " matches whole tokens, so S is not rejected just
                    // because "Shift" contains an S.
                    if (!(" + " + tb.Text + " + ").Contains(" + " + e.Key + " + ") && Count < 1) {
                        if (e.Key.ToString() != "System") {
                            if (tb.Text.Length <= 0) tb.AppendText(e.Key.ToString());
                            else tb.AppendText(" + " + e.Key);
                            Count++;
                            tb.SelectionStart = tb.Text.Length;
                        }
                    }
                }
            }

			catch (Exception ex) { TinyFunctions.LogError(ex, false); }
        }
    }
}
