/*
 * Hotkey bundles a set of modifier keys, a Forms key code, an integer id and a callback delegate.
 * Its three constructors fill the same fields from a modifier bit mask, a ready list, or a text
 * combination parsed with a regular expression. ToString renders the modifiers and key as text,
 * and Pressed invokes the stored callback directly.
 */
namespace QuaneFen
{
    using System;
    using System.Collections.Generic;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Windows;
    using Keys = System.Windows.Forms.Keys;

    // Hotkey structure thats passed to the 
    public struct Hotkey
    {
        public delegate void HotkeyPressedEvent();
        public event HotkeyPressedEvent HotkeyPressed;
        public List<Modifiers> Modifers;
        public int id;
        public Keys vk;

        //Contructor
        public Hotkey(int Mods, int id, Keys k, HotkeyPressedEvent h)
        {
            List<Modifiers> modifiers = new List<Modifiers>();
            // Each flag is tested on its own against the mask, so the list order is always Alt,
            // Control, Shift, Windows; a mask holding Alt and Control yields [Alt, Control].
            if ((Mods & (int)Modifiers.Alt) == (int)Modifiers.Alt)
            {
                modifiers.Add(Modifiers.Alt);
            }

            if ((Mods & (int)Modifiers.Control) == (int)Modifiers.Control)
            {
                modifiers.Add(Modifiers.Control);
            }

            if ((Mods & (int)Modifiers.Shift) == (int)Modifiers.Shift)
            {
                modifiers.Add(Modifiers.Shift);
            }

            if ((Mods & (int)Modifiers.Windows) == (int)Modifiers.Windows)
            {
                modifiers.Add(Modifiers.Windows);
            }

            Modifers = modifiers;

            this.id = id;
            vk = k;
            HotkeyPressed = h;
        }

        //Contructor
        public Hotkey(List<Modifiers> Mods, int id, Keys k, HotkeyPressedEvent h)
        {
            // The caller's list reference is stored as is, so later changes to that list are seen
            // by this hotkey.
            Modifers = Mods;
            this.id = id;
            vk = k;
            HotkeyPressed = h;
        }

        //Contructor based off of string (Yay!! I love it! :p)
        public Hotkey(string combo, int id, HotkeyPressedEvent h)
        {
            //This rejects strings without an actual hotkey
            Regex rx = new Regex(@"(?:(?:(?<win>win)|(?<ctrl>ctrl|control|ctl)|(?<alt>alt)|(?<shift>shift))\s*(?:[\|+-])\s*)+(?<key>.*)", RegexOptions.IgnoreCase);

            // Unlike the other constructors, the list here starts with Modifiers.None before any
            // parsed modifier is added.
            List<Modifiers> modifiers = new List<Modifiers>() { Modifiers.None };

            Match m = rx.Match(combo);

            if (!m.Success)
            {
                MessageBox.Show("Hotkey format was invalid", "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
            }

            // A named group succeeds if its token appears anywhere in the combo, so modifiers are
            // added in the fixed order Windows, Control, Alt, Shift; "Shift+Ctrl+S" gives None,
            // Control, Shift.
            if (m.Groups["win"].Success)
            {
                modifiers.Add(Modifiers.Windows);
            }

            if (m.Groups["ctrl"].Success)
            {
                modifiers.Add(Modifiers.Control);
            }

            if (m.Groups["alt"].Success)
            {
                modifiers.Add(Modifiers.Alt);
            }

            if (m.Groups["shift"].Success)
            {
                modifiers.Add(Modifiers.Shift);
            }

            this.id = id;
            HotkeyPressed = h;
            Modifers = modifiers;
            // Whatever follows the last separator is parsed as a Keys name ignoring case, so
            // "ctrl+s" sets vk to Keys.S.
            vk = (Keys)Enum.Parse(typeof(Keys), m.Groups["key"].Value, true);
        }

        // Overrides the ToString() method for easier printing of the hotkey
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            foreach (Modifiers m in Modifers)
            {
                // Modifiers [Alt, Control] with key S give "Alt + Control + S".
                sb.Append(m + " + ");
            }
            sb.Append(vk);
            return sb.ToString();
        }

        // Raises the hotkey pressed eventhandler
        public void Pressed()
        {
            HotkeyPressed();
        }
    }
}
