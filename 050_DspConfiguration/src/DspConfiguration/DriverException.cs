/*
 * Defines an exception that carries an ErrorCode next to its message. Also defines a static
 * initializer that registers the factories of the eight persisted schema types with ColorServices,
 * guarded by a static flag.
 */
namespace DspConfiguration
{
    using System;


    public class DriverException :
        Exception
    {
        private DriverException.ErrorCode code;


        public DriverException.ErrorCode Code
        {
            get
            {
                return this.code;
            }

            private set
            {
                this.code = value;
            }
        }


        public DriverException(DriverException.ErrorCode code, string message) : base(message)
        {
            this.Code = code;
        }


        public enum ErrorCode
        {
            None = 0,
            Failed = 1,
        }
    }


    public static class DriverInitializer
    {
        private static bool initialized;


        /// <summary>
        /// Later calls return at once. The flag is set only after all eight registrations, so if
        /// one throws it stays false and a further call starts again from the first.
        /// </summary>
        public static void Initialize()
        {
            if (DriverInitializer.initialized)
            {
                return;
            }

            ChannelPosition.RegisterSchema();
            FirLimit.RegisterSchema();
            FirSchema.RegisterSchema();
            ChannelSchema.RegisterSchema();
            ProcessorSchema.RegisterSchema();
            FirBlockSchema.RegisterSchema();
            OutputSchema.RegisterSchema();
            DelaySchema.RegisterSchema();
            DriverInitializer.initialized = true;
        }
    }
}
