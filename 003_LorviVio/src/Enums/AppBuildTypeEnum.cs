/*
 * Build type of the app, either Alpha or Production.
 */
namespace LorviVio.Enums;
public enum AppBuildTypeEnum {
    Alpha,
    Production
}
