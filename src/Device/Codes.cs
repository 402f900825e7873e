/*
 * Defines named byte constants: four operation codes for closing or opening a function and writing
 * or reading a value, and fourteen function codes for voltage loops, loader voltage loops, and
 * charge and discharge at three current levels each.
 */
namespace GallaNix.Device
{
    public class OperationCodes
    {
        public const byte CloseFunction = 0x00;
        public const byte OpenFunction = 0x01;
        public const byte WriteValue = 0x02;
        public const byte ReadValue = 0x03;
    }

    /// <summary>
    /// Values run consecutively from 0x01: voltage loops are 0x01–0x04, loader loops 0x05–0x08,
    /// charge 0x09–0x0B and discharge 0x0C–0x0E.
    /// </summary>
    public class FunctionCodes
    {
        public const byte VoltageLoop01 = 0x01;
        public const byte VoltageLoop02 = 0x02;
        public const byte VoltageLoop03 = 0x03;
        public const byte VoltageLoop04 = 0x04;
        public const byte VoltageLoaderLoop01 = 0x05;
        public const byte VoltageLoaderLoop02 = 0x06;
        public const byte VoltageLoaderLoop03 = 0x07;
        public const byte VoltageLoderLoop04 = 0x08;
        public const byte LowCurrentCharge = 0x09;
        public const byte MidCurrentCharge = 0x0a;
        public const byte HighCurrentCharge = 0x0b;
        public const byte LowCurrentDischarge = 0x0c;
        public const byte MidCurrentDischarge = 0x0d;
        public const byte HighCurrentDischarge = 0x0e;
    }
}
