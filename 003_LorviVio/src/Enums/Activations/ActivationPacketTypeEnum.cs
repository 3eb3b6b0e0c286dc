/*
 * NACK is 0; each request takes an odd value and its response the next even one, up to 6.
 */
namespace LorviVio.Enums.Activations;

public enum ActivationPacketTypeEnum
{
    NACK = 0,
    AUTHENTICATION_REQUEST = 1,
    AUTHENTICATION_RESPONSE,
    ACTIVATION_REQUEST,
    ACTIVATION_RESPONSE,
    SET_TIME_REQUEST,
    SET_TIME_RESPONSE  
}
