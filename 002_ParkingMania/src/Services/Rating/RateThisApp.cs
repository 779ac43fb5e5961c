/*
 * Provides a static Rate entry point and a logger obtained from LoggingService for this type.
 */
using Ixrivan.Engine.Services;

namespace ParkingMania.Services.Rating
{
    public class RateThisApp
    {
        private static readonly ILogger _logger = LoggingService.GetLogger<RateThisApp>();

        public static void Rate()
        {
        }

        
    }
}
