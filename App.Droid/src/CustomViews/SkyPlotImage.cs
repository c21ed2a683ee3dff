/*
 * Draws a square polar sky plot. It has an outer circle for elevation 0, twelve labeled radial
 * lines every 30 degrees of azimuth running clockwise from the top, an inner circle for the
 * elevation mask, and one labeled dot per satellite. OnMeasure sizes the view, and through
 * ImageWidth that recomputes every diameter; ElevMask, Satellites and SatelliteTracked each
 * trigger a redraw. Higher elevations sit nearer the center. Dot color shows constellation,
 * whether the satellite is used, and whether it is below the mask. The public setters do nothing
 * while the view is detached.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Support.V4.Content;
using Android.Util;
using Android.Views;
using App.Droid.Methods;
using App.Droid.Utils;
using Base.Droid.Methods;
using Base.Droid.Utils;
using Trimble.Ems.Cross;
using Trimble.Ems.Definition;

namespace App.Droid.CustomViews
{
	public class SkyPlotImage : View
	{
		private Context context;
		private Canvas canvas;
		private Paint paintPlotCircle;
		private Paint paintElevMaskCircle;
		private Paint paintGPS;
		private Paint paintGlonass;
		private Paint paintBeidou;
		private Paint paintGalileo;
		private Paint paintQZSS;
		private Paint paintSBAS;
		private Paint paintSatelliteExceed;
		private Paint paintSatelliteUnused;
		private Paint paintTextSatellite;
		private Paint paintTextAngle;
		private Paint paintStroke;
		private Paint paintLine;
		private float plotCircleDiameter;
		private float elevMaskCircleDiameter;
		private float satelliteDiameter;
		/// <summary>
		/// Set on detach and cleared on attach. While it is set, every public setter returns
		/// without storing anything.
		/// </summary>
		private bool isDisposed;

		/// <summary>
		/// Degrees from horizon to zenith; the mask circle is the plot diameter scaled by (virtical
		/// - elevMask) / virtical.
		/// </summary>
		private float virtical = 90;
		private DisplayLevel level = DisplayLevel.Medium;

		/// <summary>
		/// Side length in pixels used until the first OnMeasure, so that sizes exist before
		/// measuring.
		/// </summary>
		private float imageWidth = 300;
		private float elevMask = 20;
		private List<SatelliteDetails> satellites = new List<SatelliteDetails>();
		/// <summary>
		/// When empty, every satellite is drawn. Otherwise it filters satellites by the key that
		/// AtomMiscMethods.GetSatelliteMaskParameterType returns for each type.
		/// </summary>
		private Dictionary<string, bool> satelliteTracked = new Dictionary<string, bool>();

		protected SkyPlotImage(IntPtr javaRef, JniHandleOwnership transfer) : base(javaRef, transfer)
		{
		}
		public SkyPlotImage(Context context) : this(context, null)
		{
		}
		public SkyPlotImage(Context context, IAttributeSet attrs) : this(context, attrs, 0)
		{
		}

		public SkyPlotImage(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
			this.context = context;
			Initialize();
		}

		private void Initialize()
		{
			// The display level sets the text size of both text paints, so it is read before they
			// are created.
			level = BaseLayoutMethods.GetDisplayLevel(context.Resources.Configuration.ScreenLayout, context.Resources.DisplayMetrics);
			SetCircleDiameter();

			paintPlotCircle = InstanceCircle(Color.Black);
			paintElevMaskCircle = InstanceCircle(Color.DarkGreen);
			paintGPS = InstanceSatellite(Resource.Color.skyGreen);
			paintGlonass = InstanceSatellite(Resource.Color.skyRed);
			paintBeidou = InstanceSatellite(Resource.Color.skyBlue);
			paintGalileo = InstanceSatellite(Resource.Color.skyPurple);
			paintQZSS = InstanceSatellite(Resource.Color.skyYellow);
			paintSBAS = InstanceSatellite(Resource.Color.skyDarkBlue);
			paintSatelliteExceed = InstanceSatellite(Resource.Color.skyGray);
			paintSatelliteUnused = InstanceSatellite(Resource.Color.skyLightsalmon);
			paintTextSatellite = InstanceTextSatellite();
			paintTextAngle = InstanceTextAngle();
			paintStroke = InstanceStroke();
			paintLine = InstanceLine();
		}

		private Paint InstanceCircle(Color color)
		{
			Paint p = new Paint() { Color = color, AntiAlias = true };
			p.SetStyle(Paint.Style.Stroke);
			p.StrokeWidth = 2f;
			return p;
		}

		private Paint InstanceLine()
		{
			Paint paint = new Paint() { Color = Color.Black, AntiAlias = true };
			paint.SetStyle(Paint.Style.Fill);
			return paint;
		}

		private Paint InstanceSatellite(int color)
		{
			// color is a resource id, turned into a color value through ContextCompat.
			Paint paint = new Paint() { Color = new Color(ContextCompat.GetColor(context, color)), AntiAlias = true };
			paint.SetStyle(Paint.Style.FillAndStroke);
			paint.StrokeWidth = 2f;
			return paint;
		}

		private Paint InstanceTextSatellite()
		{
			Paint paint = new Paint() { Color = Color.White, AntiAlias = true };
			paint.SetStyle(Paint.Style.Fill);
			// Labels are centered horizontally; OnDraw lowers them by half the text size so each
			// sits over its dot's center.
			paint.TextSize = (float)BaseLayoutMethods.GetFontSizeByDisplayLevel(level, 24);
			paint.StrokeWidth = 5f;
			paint.TextAlign = Paint.Align.Center;
			return paint;
		}

		private Paint InstanceTextAngle()
		{
			Paint paint = new Paint() { Color = Color.Black, AntiAlias = true };
			paint.SetStyle(Paint.Style.Fill);
			paint.TextSize = (float)BaseLayoutMethods.GetFontSizeByDisplayLevel(level, 24);
			paint.TextAlign = Paint.Align.Center;
			return paint;
		}

		private Paint InstanceStroke()
		{
			Paint paint = new Paint() { Color = Color.Purple, AntiAlias = true };
			paint.SetStyle(Paint.Style.Stroke);
			paint.StrokeWidth = 4f;
			return paint;
		}

		public float ImageWidth
		{
			get { return imageWidth; }
			set
			{
				if (isDisposed) return;
				imageWidth = value;
				SetCircleDiameter();
			}
		}

		public float ElevMask
		{
			get { return elevMask; }
			set
			{
				if (isDisposed) return;
				// Values outside 0..90 fall back to 20 instead of being clamped, so 95 gives 20,
				// not 90.
				if (value > 90 || value < 0) elevMask = 20;
				else elevMask = value;
				SetElevMaskCircleDiameter();
				Invalidate();
			}
		}

		/// <summary>
		/// For side w the plot circle is 0.8 w and a satellite dot is w / 15. With w = 300 these
		/// are 240 and 20, and with elevMask 20 the mask circle is 240 × 70 / 90 ≈ 186.7.
		/// plotCircleDiameter is set first because the mask diameter is computed from it.
		/// </summary>
		private void SetCircleDiameter()
		{
			plotCircleDiameter = imageWidth * 8 / 10;
			SetElevMaskCircleDiameter();
			satelliteDiameter = imageWidth / 15;
		}

		private void SetElevMaskCircleDiameter()
		{
			elevMaskCircleDiameter = plotCircleDiameter * (virtical - elevMask) / virtical;
		}


		public List<SatelliteDetails> Satellites
		{
			get { return satellites; }
			set
			{
				if (isDisposed) return;
				satellites = value;
				Invalidate();
			}
		}

		public Dictionary<string, bool> SatelliteTracked
		{
			get { return satelliteTracked; }
			set
			{
				if (isDisposed) return;
				satelliteTracked = value;
				Invalidate();
			}
		}

		protected override void OnAttachedToWindow()
		{
			isDisposed = false;
			base.OnAttachedToWindow();
		}

		protected override void OnDetachedFromWindow()
		{
			isDisposed = true;
			base.OnDetachedFromWindow();
		}

		protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
		{
			base.OnMeasure(widthMeasureSpec, heightMeasureSpec);
			// Uses the smaller spec size so the view is square. Assigning ImageWidth recomputes
			// all diameters before SetMeasuredDimension reports the size.
			ImageWidth = Math.Min(MeasureSpec.GetSize(widthMeasureSpec), MeasureSpec.GetSize(heightMeasureSpec));
			SetMeasuredDimension((int)imageWidth, (int)imageWidth);
		}

		protected override void OnDraw(Canvas canvas)
		{
			try
			{
				this.canvas = canvas;
				base.OnDraw(canvas);
				canvas.Save();
				// Moves the origin to the view center, so all later coordinates are relative to
				// it; Restore at the end undoes this.
				canvas.Translate(imageWidth / 2, imageWidth / 2);
				canvas.DrawCircle(0, 0, plotCircleDiameter / 2, paintPlotCircle);

				// Azimuth 0 points up, where y is negative because canvas y grows downward, and
				// each following line turns 30 degrees clockwise. Labels are shifted by fixed
				// pixel offsets away from each line end.
				float axis_x = 0;
				float axis_y = -plotCircleDiameter / 2;
				canvas.DrawLine(0, 0, axis_x, axis_y, paintLine);
				canvas.DrawText(Convert.ToString(0, System.Globalization.CultureInfo.InvariantCulture), axis_x, axis_y - 2, paintTextAngle);

				// At 30 degrees x = R sin 30° and y = -R cos 30°; with R = 120 that is about (60,
				// -103.9).
				axis_x = (float)Math.Sin(Math.PI / 6) * plotCircleDiameter / 2;
				axis_y = (float)Math.Cos(Math.PI / 6) * -plotCircleDiameter / 2;
				canvas.DrawLine(0, 0, axis_x, axis_y, paintLine);
				canvas.DrawText(Convert.ToString(30, System.Globalization.CultureInfo.InvariantCulture), axis_x + 10, axis_y - 1, paintTextAngle);

				axis_x = (float)Math.Cos(Math.PI / 6) * plotCircleDiameter / 2;
				axis_y = (float)Math.Sin(Math.PI / 6) * -plotCircleDiameter / 2;
				canvas.DrawLine(0, 0, axis_x, axis_y, paintLine);
				canvas.DrawText(Convert.ToString(60, System.Globalization.CultureInfo.InvariantCulture), axis_x + 10, axis_y - 1, paintTextAngle);

				axis_x = plotCircleDiameter / 2;
				axis_y = 0;
				canvas.DrawLine(0, 0, axis_x, axis_y, paintLine);
				canvas.DrawText(Convert.ToString(90, System.Globalization.CultureInfo.InvariantCulture), axis_x + 10, axis_y + 5, paintTextAngle);

				axis_x = (float)Math.Cos(Math.PI / 6) * plotCircleDiameter / 2;
				axis_y = (float)Math.Sin(Math.PI / 6) * plotCircleDiameter / 2;
				canvas.DrawLine(0, 0, axis_x, axis_y, paintLine);
				canvas.DrawText(Convert.ToString(120, System.Globalization.CultureInfo.InvariantCulture), axis_x + 15, axis_y + 15, paintTextAngle);

				axis_x = (float)Math.Sin(Math.PI / 6) * plotCircleDiameter / 2;
				axis_y = (float)Math.Cos(Math.PI / 6) * plotCircleDiameter / 2;
				canvas.DrawLine(0, 0, axis_x, axis_y, paintLine);
				canvas.DrawText(Convert.ToString(150, System.Globalization.CultureInfo.InvariantCulture), axis_x + 15, axis_y + 15, paintTextAngle);

				axis_x = 0;
				axis_y = plotCircleDiameter / 2;
				canvas.DrawLine(0, 0, axis_x, axis_y, paintLine);
				canvas.DrawText(Convert.ToString(180, System.Globalization.CultureInfo.InvariantCulture), axis_x, axis_y + 15, paintTextAngle);

				axis_x = (float)Math.Sin(Math.PI / 6) * -plotCircleDiameter / 2;
				axis_y = (float)Math.Cos(Math.PI / 6) * plotCircleDiameter / 2;
				canvas.DrawLine(0, 0, axis_x, axis_y, paintLine);
				canvas.DrawText(Convert.ToString(210, System.Globalization.CultureInfo.InvariantCulture), axis_x - 10, axis_y + 20, paintTextAngle);

				axis_x = (float)Math.Cos(Math.PI / 6) * -plotCircleDiameter / 2;
				axis_y = (float)Math.Sin(Math.PI / 6) * plotCircleDiameter / 2;
				canvas.DrawLine(0, 0, axis_x, axis_y, paintLine);
				canvas.DrawText(Convert.ToString(240, System.Globalization.CultureInfo.InvariantCulture), axis_x - 20, axis_y + 10, paintTextAngle);

				axis_x = -plotCircleDiameter / 2;
				axis_y = 0;
				canvas.DrawLine(0, 0, axis_x, axis_y, paintLine);
				canvas.DrawText(Convert.ToString(270, System.Globalization.CultureInfo.InvariantCulture), axis_x - 20, axis_y + 5, paintTextAngle);

				axis_x = (float)Math.Cos(Math.PI / 6) * -plotCircleDiameter / 2;
				axis_y = (float)Math.Sin(Math.PI / 6) * -plotCircleDiameter / 2;
				canvas.DrawLine(0, 0, axis_x, axis_y, paintLine);
				canvas.DrawText(Convert.ToString(300, System.Globalization.CultureInfo.InvariantCulture), axis_x - 20, axis_y - 1, paintTextAngle);

				axis_x = (float)Math.Sin(Math.PI / 6) * -plotCircleDiameter / 2;
				axis_y = (float)Math.Cos(Math.PI / 6) * -plotCircleDiameter / 2;
				canvas.DrawLine(0, 0, axis_x, axis_y, paintLine);
				canvas.DrawText(Convert.ToString(330, System.Globalization.CultureInfo.InvariantCulture), axis_x - 20, axis_y - 1, paintTextAngle);

				// Drawn after the axis lines, so the mask circle lies over them.
				canvas.DrawCircle(0, 0, elevMaskCircleDiameter / 2, paintElevMaskCircle);

				foreach (SatelliteDetails column in Satellites)
				{
					// With an empty SatelliteTracked every satellite passes; otherwise only
					// satellites whose mapped type holds true are drawn.
					if ((SatelliteTracked.Count <= 0 || (SatelliteTracked.Count > 0 && SatelliteTracked[AtomMiscMethods.GetSatelliteMaskParameterType(column.Type)])))
					{
						float x = GetX(column.Elevation, column.Azimuth);
						float y = GetY(column.Elevation, column.Azimuth);

						// Below the mask the dot is gray for every constellation. Above it, used
						// satellites get their constellation's color and unused ones share one
						// color.
						if (column.Elevation < elevMask)
							canvas.DrawCircle(x, y, satelliteDiameter / 2, paintSatelliteExceed);
						else if (column.Elevation > elevMask)
						{
							if (column.Used)
							{
								// The satellite type is upper-cased before comparing; for Beidou
								// and Galileo the enum name is upper-cased too.
								if (column.Type.ToUpperInvariant() == Trimble.Ssi.Interfaces.Gnss.Satellites.SatelliteType.GPS.ToString())
									canvas.DrawCircle(x, y, satelliteDiameter / 2, paintGPS);
								else if (column.Type.ToUpperInvariant() == Trimble.Ssi.Interfaces.Gnss.Satellites.SatelliteType.GLONASS.ToString())
									canvas.DrawCircle(x, y, satelliteDiameter / 2, paintGlonass);
								else if (column.Type.ToUpperInvariant() == Trimble.Ssi.Interfaces.Gnss.Satellites.SatelliteType.Beidou.ToString().ToUpperInvariant())
									canvas.DrawCircle(x, y, satelliteDiameter / 2, paintBeidou);
								else if (column.Type.ToUpperInvariant() == Trimble.Ssi.Interfaces.Gnss.Satellites.SatelliteType.Galileo.ToString().ToUpperInvariant())
									canvas.DrawCircle(x, y, satelliteDiameter / 2, paintGalileo);
								else if (column.Type.ToUpperInvariant() == Trimble.Ssi.Interfaces.Gnss.Satellites.SatelliteType.QZSS.ToString())
									canvas.DrawCircle(x, y, satelliteDiameter / 2, paintQZSS);
								else if (column.Type.ToUpperInvariant() == Trimble.Ssi.Interfaces.Gnss.Satellites.SatelliteType.SBAS.ToString())
									canvas.DrawCircle(x, y, satelliteDiameter / 2, paintSBAS);
							}
							else
								canvas.DrawCircle(x, y, satelliteDiameter / 2, paintSatelliteUnused);
						}
						// The label is the abbreviation looked up by the upper-cased type,
						// followed by the satellite number. It is drawn whatever color the dot
						// has.
						canvas.DrawText(AtomConst.SatelliteAbbr[column.Type.ToUpperInvariant()] + column.Number.ToString(System.Globalization.CultureInfo.InvariantCulture), x, y + paintTextSatellite.TextSize / 2, paintTextSatellite);
					}
				}
				canvas.Restore();
			}
			catch (Exception ex)
			{
				// A failure anywhere in drawing is logged, and the rest of the frame is skipped.
				this.Logger().Error(ex.ToString());
			}
		}

		/// <summary>
		/// Converts azimuth in degrees, clockwise from the top, to x. For example, radius 60 at
		/// azimuth 90 gives x = 60.
		/// </summary>
		private float GetX(double elev, double azimuth)
		{
			return (float)(GetRadius(elev) * Math.Sin(azimuth * Math.PI / 180));
		}
		/// <summary>
		/// Negated so that azimuth 0 points up. Radius 60 at azimuth 0 gives y = -60, and at
		/// azimuth 90 gives y ≈ 0.
		/// </summary>
		private float GetY(double elev, double azimuth)
		{
			return -(float)(GetRadius(elev) * Math.Cos(azimuth * Math.PI / 180));
		}
		/// <summary>
		/// Radius shrinks linearly as elevation rises: elevation 0 gives the full plot radius. With
		/// R = 120, elevation 45 gives 120 × (1 - 45 / 90) = 60.
		/// </summary>
		private double GetRadius(double elev)
		{
			double thita = 1 - elev % 90 / 90;
			return plotCircleDiameter / 2 * thita;
		}
	}
}
