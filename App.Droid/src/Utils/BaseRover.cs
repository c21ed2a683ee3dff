/*
 * Three-way role value: Base, Rover or None.
 */
namespace App.Droid.Utils
{
    public enum BaseRover { Base, Rover, None }
}
