// Stand-in of the vendor SDK: units, angle/distance value types and unit conversions (Trimble.Ems.Units).
using System;

namespace Trimble.Ems.Units
{
    public enum DistanceType
    {
        Meter = 0,
        Foot = 1,
        USFoot = 2,
        Meters = Meter,
        INTL = Foot,
        Feet = Foot,
        InternationFoot = Foot,
        InternationalFeet = Foot,
        US = USFoot,
        USFeet = USFoot,
        FeetUS = USFoot,
        USSurveyFeet = USFoot
    }

    public enum AngleType
    {
        Degree = 0,
        DegreeMinuteSecond = 1,
        Gon = 2,
        Radian = 3,
        Mil = 4,
        Dms = DegreeMinuteSecond,
        // The app's DEGREES is its degrees-minutes-seconds unit (the settings name it so); Degree is decimal degrees.
        DEGREES = DegreeMinuteSecond,
        GRADS = Gon,
        RADIANS = Radian,
        MILS = Mil
    }

    public enum AreaType
    {
        SquareMeter = 0,
        SquareFeet = 1,
        SquareYard = 2,
        Hectare = 3,
        Mu = 4,
        Acre = 5,
        USSquareFeet = 6,
        USAcre = 7,
        SquareMeters = SquareMeter,
        SQFoot = SquareFeet,
        US_SQFoot = USSquareFeet
    }

    public enum TemperatureType
    {
        Celsius = 0,
        Fahrenheit = 1,
        CELCIUS = Celsius
    }

    public enum PressureType
    {
        Millibar = 0,
        MillimeterMercury = 1,
        InchMercury = 2,
        Pascal = 3,
        PSI = 4,
        Hectopascal = Millibar,
        MM_OF_HG = MillimeterMercury,
        INCH_OF_HG = InchMercury
    }

    public class Degree
    {
        public Degree()
        {
        }

        public Degree(double value)
        {
            Value = value;
        }

        public double Value { get; set; }

        public static double ToRadian(double degree)
        {
            return degree * Math.PI / 180.0;
        }

        public double Sin()
        {
            return Math.Sin(ToRadian(Value));
        }

        public double Cos()
        {
            return Math.Cos(ToRadian(Value));
        }

        public static explicit operator double(Degree degree)
        {
            return degree.Value;
        }

        public static explicit operator Radian(Degree degree)
        {
            return new Radian(ToRadian(degree.Value));
        }

        public static explicit operator Degree(Radian radian)
        {
            return new Degree(Radian.ToDegree(radian.Value));
        }

        public static implicit operator Degree(double value)
        {
            return new Degree(value);
        }

        public static Degree operator +(double value, Degree degree)
        {
            return new Degree(value + degree.Value);
        }

        public static Degree operator +(Degree degree, double value)
        {
            return new Degree(degree.Value + value);
        }

        public override string ToString()
        {
            return Value.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
    }

    public class Radian
    {
        public Radian()
        {
        }

        public Radian(double value)
        {
            Value = value;
        }

        public double Value { get; set; }

        public static double ToDegree(double radian)
        {
            return radian * 180.0 / Math.PI;
        }
    }

    public class Meter
    {
        public Meter()
        {
        }

        public Meter(double value)
        {
            Value = value;
        }

        public double Value { get; set; }

        public static implicit operator Meter(double value)
        {
            return new Meter(value);
        }

        public override string ToString()
        {
            return Value.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
    }

    public class Foot
    {
        public Foot()
        {
        }

        public Foot(double value)
        {
            Value = value;
        }

        public double Value { get; set; }
    }

    public static class UnitMethods
    {
        public const double MetersPerFoot = 0.3048;
        public const double MetersPerUSFoot = 1200.0 / 3937.0;

        public static double DegreeToRadian(double degree) { return degree * Math.PI / 180.0; }
        public static double RadianToDegree(double radian) { return radian * 180.0 / Math.PI; }
        public static double DegreeToGon(double degree) { return degree * 400.0 / 360.0; }
        public static double GonToDegree(double gon) { return gon * 360.0 / 400.0; }
        public static double DegreeToMil(this double degree) { return degree * 6400.0 / 360.0; }
        public static double MilToDegree(this double mil) { return mil * 360.0 / 6400.0; }

        public static double MeterToFeet(this double meter) { return meter / MetersPerFoot; }
        public static double MeterToFeetUS(this double meter) { return meter / MetersPerUSFoot; }
        public static double FeetToMeter(this double feet) { return feet * MetersPerFoot; }
        public static double FeetUSToMeter(this double feet) { return feet * MetersPerUSFoot; }

        public static double SquareMeterToHectare(double value) { return value / 10000.0; }
        public static double HectareToSquareMeter(double value) { return value * 10000.0; }
        public static double SquareMeterToAcre(double value) { return value / 4046.8564224; }
        public static double AcreToSquareMeter(double value) { return value * 4046.8564224; }
        public static double SquareMeterToUSAcre(double value) { return value / 4046.872609874252; }
        public static double USAcreToSquareMeter(double value) { return value * 4046.872609874252; }
        public static double SquareMeterToMu(double value) { return value * 3.0 / 2000.0; }
        public static double MuToSquareMeter(double value) { return value * 2000.0 / 3.0; }
        public static double SquareMeterToSquareFeet(double value) { return value / (MetersPerFoot * MetersPerFoot); }
        public static double SquareFeetToSquareMeter(double value) { return value * MetersPerFoot * MetersPerFoot; }
        public static double SquareMeterToSquareYard(double value) { return value / (0.9144 * 0.9144); }
        public static double SquareYardToSquareMeter(double value) { return value * 0.9144 * 0.9144; }

        public static double PascalToMillibar(double value) { return value / 100.0; }
        public static double MillibarToPascal(double value) { return value * 100.0; }
        public static double PascalToMillimeterMercury(double value) { return value / 133.322387415; }
        public static double MillimeterMercuryToPascal(double value) { return value * 133.322387415; }
        public static double PascalToInchMercury(double value) { return value / 3386.389; }
        public static double InchMercuryToPascal(double value) { return value * 3386.389; }
    }
}
