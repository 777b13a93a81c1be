/*
 * Turns raw LED state bytes from a device into display state, with one class per LED kind, each
 * derived from LED. A caller passes a colour byte and a status byte to UpdateLEDState. Each
 * override first hands both bytes to the base implementation, then switches on the status byte to
 * set Status and, where the class does so, Image and Description. The image is chosen by testing
 * the Color property against green, red and yellow, so it depends on the Color value in place when
 * the switch runs. Any status byte outside a class's cases leaves the state as the base call left
 * it.
 */
using System;

namespace CommonDtmShared.Services.LEDStatus
{
    /// <summary>
    /// Marked serializable so LED201 objects can be part of serialized state; binary serialization
    /// also needs the LED base type to be serializable.
    /// </summary>
    [Serializable]
    public class LED201 : LED
    {
        /// <summary>
        /// The id is passed unchanged to the base constructor; this class adds no fields of its
        /// own.
        /// </summary>
        public LED201(ushort id)
            : base(id) { }

        public override void UpdateLEDState(byte color, byte status)
        {
            // The base call runs first, so every assignment below overwrites any Status, Image or
            // Description it set. The branches read the Color property, not the color byte, which
            // is only forwarded here.
            base.UpdateLEDState(color, status);

            // Only 0x00 and 0x02 are handled in this class.
            switch (status)
            {
                // Off clears Status and Image but leaves Description as it was, so "Communication"
                // from an earlier blinking state stays set.
                case 0x00: /* Off */
                    Status = LEDStatus.No;
                    Image = LEDImage.No;
                    break;
                // Status 0x01 and 0x03 have no branch in this class and fall through to default.
                case 0x02: /* Blinking */
                    Status = LEDStatus.SlowBlink;
                    Description = "Communication";

                    // set sign by current data value
                    if (Color == LEDColor.Green)
                        Image = LEDImage.GreenSlowBlink;
                    // The three colour tests are separate ifs rather than else-ifs. Color can
                    // match at most one of them. Any other colour leaves Image at its previous
                    // value while Status still changes.
                    if (Color == LEDColor.Red)
                        Image = LEDImage.RedSlowBlink;
                    if (Color == LEDColor.Yellow)
                        Image = LEDImage.YellowSlowBlink;

                    break;
                // Any other status byte, such as 0x01 or 0x05, changes nothing beyond what the
                // base call did.
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Serializable for the same reason as LED201; the same base requirement applies.
    /// </summary>
    [Serializable]
    public class LED202 : LED
    {
        public LED202(ushort id)
            : base(id) { }

        /// <summary>
        /// Handles 0x00 to 0x02; 0x03 (quick blink) has no case here.
        /// </summary>
        public override void UpdateLEDState(byte color, byte status)
        {
            // Runs before the switch so that the values set below take precedence over the base
            // ones.
            base.UpdateLEDState(color, status);

            switch (status)
            {
                case 0x00: /* Off */
                    Status = LEDStatus.No;
                    Image = LEDImage.No;
                    break;

                // Example: status 0x01 with Color Red gives Status FixedOn, Description "Fault"
                // and Image RedFixedOn.
                case 0x01: /* Fault */
                    Status = LEDStatus.FixedOn;
                    Description = "Fault";

                    // set sign by current data value
                    if (Color == LEDColor.Green)
                        Image = LEDImage.GreenFixedOn;
                    if (Color == LEDColor.Red)
                        Image = LEDImage.RedFixedOn;
                    if (Color == LEDColor.Yellow)
                        Image = LEDImage.YellowFixedOn;

                    break;

                // A slow blink is reported as "Alarm", while a steady light is "Fault"; the blink
                // pattern alone separates the two.
                case 0x02: /* Alarm */
                    Status = LEDStatus.SlowBlink;
                    Description = "Alarm";

                    // set sign by current data value
                    if (Color == LEDColor.Green)
                        Image = LEDImage.GreenSlowBlink;
                    if (Color == LEDColor.Red)
                        Image = LEDImage.RedSlowBlink;
                    if (Color == LEDColor.Yellow)
                        Image = LEDImage.YellowSlowBlink;
                    break;
                // Unlisted status bytes, including 0x03, keep the state from the base call.
                default:
                    break;
            }
        }
    }

    [Serializable]
    public class LED203 : LED
    {
        public LED203(ushort id)
            : base(id) { }

        /// <summary>
        /// Covers all four status values 0x00 to 0x03, and each lit state gets its own Description.
        /// </summary>
        public override void UpdateLEDState(byte color, byte status)
        {
            base.UpdateLEDState(color, status);

            switch (status)
            {
                // Description is not cleared when the LED turns off, so the last text such as
                // "RUN" stays.
                case 0x00: /* Off */
                    Status = LEDStatus.No;
                    Image = LEDImage.No;
                    break;

                // A steady light means "RUN"; with Color Green, Image becomes GreenFixedOn.
                case 0x01: /* RUN */
                    Status = LEDStatus.FixedOn;
                    Description = "RUN";

                    // set sign by current data value
                    if (Color == LEDColor.Green)
                        Image = LEDImage.GreenFixedOn;
                    if (Color == LEDColor.Red)
                        Image = LEDImage.RedFixedOn;
                    if (Color == LEDColor.Yellow)
                        Image = LEDImage.YellowFixedOn;

                    break;

                // A slow blink means "Ready"; with Color Red, Image becomes RedSlowBlink.
                case 0x02: /* Ready */
                    Status = LEDStatus.SlowBlink;
                    Description = "Ready";

                    // set sign by current data value
                    if (Color == LEDColor.Green)
                        Image = LEDImage.GreenSlowBlink;
                    if (Color == LEDColor.Red)
                        Image = LEDImage.RedSlowBlink;
                    if (Color == LEDColor.Yellow)
                        Image = LEDImage.YellowSlowBlink;

                    break;

                // Example: status 0x03 with Color Yellow gives Status QuickBlink, Description
                // "Acc/Dec" and Image YellowQuickBlink.
                case 0x03: /* Acc/Dec */
                    Status = LEDStatus.QuickBlink;
                    Description = "Acc/Dec";

                    // set sign by current data value
                    if (Color == LEDColor.Green)
                        Image = LEDImage.GreenQuickBlink;
                    if (Color == LEDColor.Red)
                        Image = LEDImage.RedQuickBlink;
                    if (Color == LEDColor.Yellow)
                        Image = LEDImage.YellowQuickBlink;
                    break;
                // Status bytes above 0x03 change nothing beyond the base call.
                default:
                    break;
            }
        }
    }

    [Serializable]
    public class LED204 : LED
    {
        public LED204(ushort id)
            : base(id) { }

        /// <summary>
        /// Sets Status and Image for 0x00 to 0x03. No branch sets Description, so it keeps whatever
        /// value it had after the base call.
        /// </summary>
        public override void UpdateLEDState(byte color, byte status)
        {
            base.UpdateLEDState(color, status);

            switch (status)
            {
                // Off resets both Status and Image to No.
                case 0x00: /* Off */
                    Status = LEDStatus.No;
                    Image = LEDImage.No;
                    break;

                // With Color Green, Image becomes GreenFixedOn; with no matching colour, Image is
                // left as it was.
                case 0x01: /* FixedON */
                    Status = LEDStatus.FixedOn;

                    // set sign by current data value
                    if (Color == LEDColor.Green)
                        Image = LEDImage.GreenFixedOn;
                    if (Color == LEDColor.Red)
                        Image = LEDImage.RedFixedOn;
                    if (Color == LEDColor.Yellow)
                        Image = LEDImage.YellowFixedOn;

                    break;

                // Same colour-to-image selection as the steady case, using the slow-blink images.
                case 0x02: /* Slow_Blinking */
                    Status = LEDStatus.SlowBlink;

                    // set sign by current data value
                    if (Color == LEDColor.Green)
                        Image = LEDImage.GreenSlowBlink;
                    if (Color == LEDColor.Red)
                        Image = LEDImage.RedSlowBlink;
                    if (Color == LEDColor.Yellow)
                        Image = LEDImage.YellowSlowBlink;

                    break;

                // Example: status 0x03 with Color Red gives Status QuickBlink and Image
                // RedQuickBlink, with Description unchanged.
                case 0x03: /* Quick_Blinking */
                    Status = LEDStatus.QuickBlink;

                    // set sign by current data value
                    if (Color == LEDColor.Green)
                        Image = LEDImage.GreenQuickBlink;
                    if (Color == LEDColor.Red)
                        Image = LEDImage.RedQuickBlink;
                    if (Color == LEDColor.Yellow)
                        Image = LEDImage.YellowQuickBlink;

                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Uses the same status mapping as LED204, and likewise sets no Description.
    /// </summary>
    [Serializable]
    public class LED205 : LED
    {
        public LED205(ushort id)
            : base(id) { }

        public override void UpdateLEDState(byte color, byte status)
        {
            // The base call comes first so the switch below decides the final Status and Image.
            base.UpdateLEDState(color, status);

            switch (status)
            {
                case 0x00: /* Off */
                    Status = LEDStatus.No;
                    Image = LEDImage.No;
                    break;

                case 0x01: /* FixedON */
                    Status = LEDStatus.FixedOn;

                    // set sign by current data value
                    if (Color == LEDColor.Green)
                        Image = LEDImage.GreenFixedOn;
                    if (Color == LEDColor.Red)
                        Image = LEDImage.RedFixedOn;
                    if (Color == LEDColor.Yellow)
                        Image = LEDImage.YellowFixedOn;

                    break;

                case 0x02: /* Slow_Blinking */
                    Status = LEDStatus.SlowBlink;

                    // set sign by current data value
                    if (Color == LEDColor.Green)
                        Image = LEDImage.GreenSlowBlink;
                    if (Color == LEDColor.Red)
                        Image = LEDImage.RedSlowBlink;
                    if (Color == LEDColor.Yellow)
                        Image = LEDImage.YellowSlowBlink;

                    break;

                // 0x03 selects the quick-blink images; unlisted bytes go to default and leave the
                // state unchanged.
                case 0x03: /* Quick_Blinking */
                    Status = LEDStatus.QuickBlink;

                    // set sign by current data value
                    if (Color == LEDColor.Green)
                        Image = LEDImage.GreenQuickBlink;
                    if (Color == LEDColor.Red)
                        Image = LEDImage.RedQuickBlink;
                    if (Color == LEDColor.Yellow)
                        Image = LEDImage.YellowQuickBlink;

                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Uses the same status mapping as LED204: steady, slow blink or quick blink by status byte,
    /// with the image chosen by Color.
    /// </summary>
    [Serializable]
    public class LED800 : LED
    {
        public LED800(ushort id)
            : base(id) { }

        public override void UpdateLEDState(byte color, byte status)
        {
            base.UpdateLEDState(color, status);

            switch (status)
            {
                // Off resets Image as well as Status, so no coloured image stays after the LED
                // goes dark.
                case 0x00: /* Off */
                    Status = LEDStatus.No;
                    Image = LEDImage.No;
                    break;

                case 0x01: /* FixedON */
                    Status = LEDStatus.FixedOn;

                    // set sign by current data value
                    if (Color == LEDColor.Green)
                        Image = LEDImage.GreenFixedOn;
                    if (Color == LEDColor.Red)
                        Image = LEDImage.RedFixedOn;
                    if (Color == LEDColor.Yellow)
                        Image = LEDImage.YellowFixedOn;

                    break;

                case 0x02: /* Slow_Blinking */
                    Status = LEDStatus.SlowBlink;

                    // set sign by current data value
                    if (Color == LEDColor.Green)
                        Image = LEDImage.GreenSlowBlink;
                    if (Color == LEDColor.Red)
                        Image = LEDImage.RedSlowBlink;
                    if (Color == LEDColor.Yellow)
                        Image = LEDImage.YellowSlowBlink;

                    break;

                // Example: status 0x03 with Color Green gives Status QuickBlink and Image
                // GreenQuickBlink.
                case 0x03: /* Quick_Blinking */
                    Status = LEDStatus.QuickBlink;

                    // set sign by current data value
                    if (Color == LEDColor.Green)
                        Image = LEDImage.GreenQuickBlink;
                    if (Color == LEDColor.Red)
                        Image = LEDImage.RedQuickBlink;
                    if (Color == LEDColor.Yellow)
                        Image = LEDImage.YellowQuickBlink;

                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Differs from the other classes: it tracks only the blink state and never touches Image or
    /// Description.
    /// </summary>
    [Serializable]
    public class LED801 : LED
    {
        public LED801(ushort id)
            : base(id) { }

        /// <summary>
        /// The colour matters only to the base call; the switch below ignores Color completely.
        /// </summary>
        public override void UpdateLEDState(byte color, byte status)
        {
            base.UpdateLEDState(color, status);

            switch (status)
            {
                // Off sets Status to No but, unlike the other classes, does not reset Image, so
                // Image stays as the base call left it.
                case 0x00: /* Off */
                    Status = LEDStatus.No;
                    break;

                case 0x01: /* FixedON */
                    Status = LEDStatus.FixedOn;
                    break;

                case 0x02: /* Slow_Blinking */
                    Status = LEDStatus.SlowBlink;
                    break;

                // Status 0x03 maps to QuickBlink just as in LED204, only without choosing an
                // image.
                case 0x03: /* Quick_Blinking */
                    Status = LEDStatus.QuickBlink;
                    break;
                // Status bytes above 0x03 leave Status as the base call set it.
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Uses the same status mapping as LED204, with the image chosen by Color and no Description.
    /// </summary>
    [Serializable]
    public class LED802 : LED
    {
        public LED802(ushort id)
            : base(id) { }

        public override void UpdateLEDState(byte color, byte status)
        {
            // Forwarded first so that the assignments in the switch are the final values.
            base.UpdateLEDState(color, status);

            switch (status)
            {
                case 0x00: /* Off */
                    Status = LEDStatus.No;
                    Image = LEDImage.No;
                    break;

                case 0x01: /* FixedON */
                    Status = LEDStatus.FixedOn;

                    // set sign by current data value
                    if (Color == LEDColor.Green)
                        Image = LEDImage.GreenFixedOn;
                    if (Color == LEDColor.Red)
                        Image = LEDImage.RedFixedOn;
                    if (Color == LEDColor.Yellow)
                        Image = LEDImage.YellowFixedOn;

                    break;

                case 0x02: /* Slow_Blinking */
                    Status = LEDStatus.SlowBlink;

                    // set sign by current data value
                    if (Color == LEDColor.Green)
                        Image = LEDImage.GreenSlowBlink;
                    if (Color == LEDColor.Red)
                        Image = LEDImage.RedSlowBlink;
                    if (Color == LEDColor.Yellow)
                        Image = LEDImage.YellowSlowBlink;

                    break;

                // Example: status 0x03 with Color Yellow gives Status QuickBlink and Image
                // YellowQuickBlink.
                case 0x03: /* Quick_Blinking */
                    Status = LEDStatus.QuickBlink;

                    // set sign by current data value
                    if (Color == LEDColor.Green)
                        Image = LEDImage.GreenQuickBlink;
                    if (Color == LEDColor.Red)
                        Image = LEDImage.RedQuickBlink;
                    if (Color == LEDColor.Yellow)
                        Image = LEDImage.YellowQuickBlink;

                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Uses the same status mapping as LED204 and LED802.
    /// </summary>
    [Serializable]
    public class LED803 : LED
    {
        public LED803(ushort id)
            : base(id) { }

        public override void UpdateLEDState(byte color, byte status)
        {
            // Base state is set first; the switch then overrides Status and, for a known colour,
            // Image.
            base.UpdateLEDState(color, status);

            switch (status)
            {
                // Off clears both Status and Image, which matters because Image would otherwise
                // keep showing the last lit state.
                case 0x00: /* Off */
                    Status = LEDStatus.No;
                    Image = LEDImage.No;
                    break;

                case 0x01: /* FixedON */
                    Status = LEDStatus.FixedOn;

                    // set sign by current data value
                    if (Color == LEDColor.Green)
                        Image = LEDImage.GreenFixedOn;
                    if (Color == LEDColor.Red)
                        Image = LEDImage.RedFixedOn;
                    if (Color == LEDColor.Yellow)
                        Image = LEDImage.YellowFixedOn;

                    break;

                case 0x02: /* Slow_Blinking */
                    Status = LEDStatus.SlowBlink;

                    // set sign by current data value
                    if (Color == LEDColor.Green)
                        Image = LEDImage.GreenSlowBlink;
                    if (Color == LEDColor.Red)
                        Image = LEDImage.RedSlowBlink;
                    if (Color == LEDColor.Yellow)
                        Image = LEDImage.YellowSlowBlink;

                    break;

                // As in the other classes, a Color outside green, red and yellow leaves Image
                // unchanged while Status becomes QuickBlink.
                case 0x03: /* Quick_Blinking */
                    Status = LEDStatus.QuickBlink;

                    // set sign by current data value
                    if (Color == LEDColor.Green)
                        Image = LEDImage.GreenQuickBlink;
                    if (Color == LEDColor.Red)
                        Image = LEDImage.RedQuickBlink;
                    if (Color == LEDColor.Yellow)
                        Image = LEDImage.YellowQuickBlink;

                    break;
                // Any other status byte is ignored here.
                default:
                    break;
            }
        }
    }
}
