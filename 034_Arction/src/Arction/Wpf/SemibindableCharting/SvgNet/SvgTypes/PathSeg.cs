using System;

namespace Arction.Wpf.SemibindableCharting.SvgNet.SvgTypes
{
	// a convenice wrapper around the segment functionality
	// of the graphics path
	internal class PathSeg : ICloneable {
		// URL: http://www.w3.org/TR/2003/REC-SVG11-20030114/paths.html#PathData
		public SvgPathSegType _type; // segment Type
		public bool _abs; // (absolute | relative) 
		public float[] _data; // the data that makes up the segment
		
		public PathSeg(SvgPathSegType t, bool a, float[] arr) {
			_type = t;
			_abs = a;
			_data = arr;
		}
		
		/// <summary>
		/// Copies the data array so that changing the clone's coordinates leaves this segment
		/// untouched.
		/// </summary>
		public object Clone() {
			return new PathSeg(_type, _abs, (float[]) _data.Clone());
		}

		public float[] Data { get { return _data; } }

		public SvgPathSegType Type { get { return _type; }}
		public bool Abs { get { return _abs; }}
		
		public string Char { 
			get	{ 
				switch (_type) {
					case SvgPathSegType.SVG_SEGTYPE_MOVETO:
						return _abs ? "M" : "m";
					case SvgPathSegType.SVG_SEGTYPE_CLOSEPATH:
						// Close-path takes no arguments and means the same absolute or relative,
						// so only the lower-case letter is written.
						return "z";
					case SvgPathSegType.SVG_SEGTYPE_LINETO:
						return _abs ? "L" : "l";
					case SvgPathSegType.SVG_SEGTYPE_HLINETO:
						return _abs ? "H" : "h";
					case SvgPathSegType.SVG_SEGTYPE_VLINETO:
						return _abs ? "V" : "v";
					case SvgPathSegType.SVG_SEGTYPE_CURVETO:
						return _abs ? "C" : "c";
					case SvgPathSegType.SVG_SEGTYPE_SMOOTHCURVETO:
						return _abs ? "S" : "s";
					case SvgPathSegType.SVG_SEGTYPE_BEZIERTO:
						return _abs ? "Q" : "q";
					case SvgPathSegType.SVG_SEGTYPE_SMOOTHBEZIERTO:
						return _abs ? "T" : "t";
					case SvgPathSegType.SVG_SEGTYPE_ARCTO:
						return _abs ? "A" : "a";
					default:
						throw new SvgException("Invalid PathSeg type", _type.ToString());
				}
			}
		}
	}
	
	// converts the string representation of the path to a collection
	// of segments and back
	internal class SvgPath : ICloneable {
		//member variables
		private System.Collections.ArrayList _path;
		/// <summary>
		/// A fixed en-US culture with user overrides off, so numbers are always parsed and written
		/// with '.' as the decimal point, whatever the machine's culture.
		/// </summary>
		private System.Globalization.CultureInfo _cultureInfo = new System.Globalization.CultureInfo("en-US", false);
		
		//constructor
		public SvgPath(string s) {
			FromString(s);
		}
		
		//methods
		public object Clone() {
			// Clones by writing the path to text and parsing it again.
			return new SvgPath(this.ToString());
		}
		
		
		public void FromString(string s) {
			// Splits on separators only. A command letter joined to its first number, such as
			// "M10", is separated below.
			string [] arr = s.Split(new[]{' ', ',', '\t', '\r', '\n'});
			PathSeg p;
			
			int argnum = 0;
			SvgPathSegType segtype = SvgPathSegType.SVG_SEGTYPE_UNKNOWN;
			bool abs = false;
			int k = 0;

            _path = new System.Collections.ArrayList();
			while (k < arr.Length) {
				// Consecutive separators produce empty tokens, which are skipped.
				if (arr[k] == "") {
					k++;
					continue;
				}

				char c;
				if (Char.IsLetter(arr[k][0])) {
					c = arr[k][0];
					
					// identify the segment type at the start of the string
					if (c=='M' || c=='m') {
						segtype = SvgPathSegType.SVG_SEGTYPE_MOVETO;
						abs = (c =='M');
						argnum = 2;
					} else if (c=='Z' || c=='z') {
						segtype = SvgPathSegType.SVG_SEGTYPE_CLOSEPATH;
						argnum = 0;
					} else if (c=='L' || c=='l') {
						segtype = SvgPathSegType.SVG_SEGTYPE_LINETO;
						abs = (c =='L');
						argnum = 2;
					} else if (c=='H' || c=='h') {
						segtype = SvgPathSegType.SVG_SEGTYPE_HLINETO;
						abs = (c =='H');
						argnum = 1;
					} else if (c=='V' || c=='v') {
						segtype = SvgPathSegType.SVG_SEGTYPE_VLINETO;
						abs = (c =='V');
						argnum = 1;
					} else if (c=='C' || c=='c') {
						segtype = SvgPathSegType.SVG_SEGTYPE_CURVETO;
						abs = (c =='C');
						argnum = 6;
					} else if (c=='S' || c=='s') {
						segtype = SvgPathSegType.SVG_SEGTYPE_SMOOTHCURVETO;
						abs = (c =='S');
						argnum = 4;
					} else if (c=='Q' || c=='q') {
						segtype = SvgPathSegType.SVG_SEGTYPE_BEZIERTO;
						abs = (c =='Q');
						argnum = 4;
					} else if (c=='T' || c=='t') {
						segtype = SvgPathSegType.SVG_SEGTYPE_SMOOTHBEZIERTO;
						abs = (c =='T');
						argnum = 2;
					} else if (c=='A' || c=='a') {
						segtype = SvgPathSegType.SVG_SEGTYPE_ARCTO;
						abs = (c =='A');
						argnum = 7;
					} else
						// if the PathSeg starts with a number then
						// something is wrong somewhere. You see this with
						// the Tux svg image.
						throw new SvgException("Invalid SvgPath", s);

					// Strips the letter. If the token held only the letter, move on; otherwise the
					// rest of the token is the first argument.
					arr[k] = arr[k].Substring(1);
					if (arr[k] == "") {
						k++;
					}
				}
				// if segment type is undefined then the string is invalid
				if (segtype == SvgPathSegType.SVG_SEGTYPE_UNKNOWN) {
					throw new SvgException("Invalid SvgPath", s);
				}
				
				//collect the argument data
				float[] newarr = new float[argnum];
				// A token that is not a letter repeats the last command, so "L 1 2 3 4" gives two
				// LINETO segments. Too few numbers or a non-numeric token throws.
				for (int m=0 ; m < argnum ; m++) {
					while (arr[k + m] == "") {
						k++;
					}
                    newarr[m] = Single.Parse(arr[k + m], _cultureInfo); //Lets use this to trap format errors.
				}
				// add the PathSeg to the list
				p = new PathSeg(segtype, abs, newarr);
				_path.Add(p);

				k += argnum;
			}
		}
		
		
		
		public override string ToString() {
			PathSeg prev = null;
			string result = "";
			
			foreach (PathSeg p in _path) {
				// The letter is written only when the type or absolute flag changes, which relies
				// on the repeat rule in FromString. For example, "L 1 2 L 3 4" is written as "L 1
				// 2 3 4 ", with a trailing space.
				if (prev == null || prev.Type != p.Type || prev.Abs != p.Abs) {
                   result += p.Char;
					result += " ";
                }
				foreach (float fl in p.Data) {
					float f = fl;
					result += f.ToString(_cultureInfo);
					result += " ";
				}
				prev = p;
			}
			return result;
		}
		
		// indexers
		public PathSeg this[int idx] {
			get	{ return (PathSeg) _path[idx]; }
			set { _path[idx] = value; }
		}
		
		// count
		public int Count { 
			get	{ return _path.Count; } 
		}
		
		// implicit conversion from string to SvgPath object
		public static implicit operator SvgPath(string s) {
			return new SvgPath(s);
		}
	}
	
}
