// Stand-in of the vendor SDK (instrument links): the settings of a serial link to an external radio.
namespace Trimble.Ems.Definition
{
    public enum BaudRate
    {
        COM_UNKNOWN_RATE = 0,
        BAUD_9600 = 9600,
        BR_9600 = BAUD_9600,
    }

    public enum CharSize
    {
        EIGHTBIT = 8,
        Eight = EIGHTBIT,
        SIZE_8 = EIGHTBIT,
    }

    public enum Parity
    {
        NONE = 0,
        None = NONE,
        NONE_PARITY = NONE,
        ODD_PARITY = 1,
        EVEN_PARITY = 2,
        MARK_PARITY = 3,
        SPACE_PARITY = 4,
    }

    public enum StopBits
    {
        None = 0,
        ONE = 1,
        ONE_STOPBIT = ONE,
        Bits_1 = ONE,
        ONE5_STOPBITS = 2,
        TWO_STOPBITS = 3,
    }
}
