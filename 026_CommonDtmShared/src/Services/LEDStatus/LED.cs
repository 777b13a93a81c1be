using System;

namespace CommonDtmShared.Services.LEDStatus
{
    /// <summary>
    /// Lighting of a LED as the drive reports it.
    /// </summary>
    public enum LEDStatus
    {
        No,
        FixedOn,
        SlowBlink,
        QuickBlink
    }

    /// <summary>
    /// Colour code the drive sends with a LED state.
    /// </summary>
    public enum LEDColor
    {
        None = 0,
        Green = 1,
        Red = 2,
        Yellow = 3
    }

    /// <summary>
    /// Picture shown for a LED: its colour and lighting.
    /// </summary>
    public enum LEDImage
    {
        No,
        GreenFixedOn,
        GreenSlowBlink,
        GreenQuickBlink,
        RedFixedOn,
        RedSlowBlink,
        RedQuickBlink,
        YellowFixedOn,
        YellowSlowBlink,
        YellowQuickBlink
    }

    /// <summary>
    /// One LED of the drive's front face, identified by its number (201, 202 …); each kind maps the drive's
    /// status code to its status, picture and label in UpdateLEDState.
    /// </summary>
    [Serializable]
    public class LED
    {
        public LED(ushort id)
        {
            Id = id;
        }

        public ushort Id { get; private set; }

        public LEDStatus Status { get; set; }

        public LEDImage Image { get; set; }

        public LEDColor Color { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// Takes the colour code; the kinds of LED then read Color to choose the picture of the status.
        /// </summary>
        public virtual void UpdateLEDState(byte color, byte status)
        {
            Color = (LEDColor)color;
        }
    }
}
