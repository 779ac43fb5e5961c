/*
 * Lists the two currency kinds, money and tickets, as enum values.
 */
namespace ParkingMania.Services
{
    public enum CurrencyType
    {
        Money,
        Ticket
    }
}
