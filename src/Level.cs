/// <summary>
/// Data types for puzzle levels. A Pack groups Levels. A Level holds parallel per-point arrays with
/// grid dimensions and optional ViaColors2 segments, each a from and to coordinate pair with a
/// color name. RemoveDupplicated drops points that repeat the previous coordinate, and Normalize
/// centres the points vertically in the grid and records the offsets it computed.
/// </summary>
public class ViaColors2 {
	public float fromx;
	public float fromy;
	public float tox;
	public float toy;
	public string colorName;

	public ViaColors2(float _p1, float _p2, float _p3, float _p4, string _colorName) {
		fromx = _p1;
		fromy = _p2;
		tox = _p3;
		toy = _p4;
		colorName = _colorName;
	}

	public ViaColors2() {
	}
}

public class Pack {
	public int packIdx;
	public string name;
	public Level[] levels;
}

public class Level
{
	/// <summary>
	/// dots, attr, x and y are parallel: index i describes the same point in each.
	/// </summary>
	public int[] dots;
	public int[] attr;
	public int[] x;
	public int[] y;
	public ViaColors2[] viaColors2;

	public int sizex;
	public int sizey;

	public int normal;
	public float normalx;

	public Level() {
	}

	public Level(int _sizex, int _sizey, int size) {
		sizex=_sizex;
		sizey=_sizey;
		dots=new int[size];
		attr=new int[size];
		x = new int[size];
		y = new int[size];
	}
	
	/// <summary>
	/// Only a point whose coordinates match the point just before it is removed. With x = [1, 1, 2]
	/// and y = [3, 3, 3], one point goes, leaving x = [1, 2]. viaColors2 is copied unchanged into a
	/// new array of the same length, and a null or empty one is left as it was.
	/// </summary>
	public void RemoveDupplicated() {
		int removeCount=0;
		for(int i=0;i<x.Length;i++) {
			if(i!=0 && x[i-1]==x[i] && y[i-1]==y[i]) {
				removeCount++;
			}
		}
		
		int[] newx = new int[x.Length-removeCount];
		int[] newy = new int[y.Length-removeCount];
		int[] newdots = new int[dots.Length-removeCount];
		int[] newAttr = new int[attr.Length-removeCount];
		
		ViaColors2[] newViaColors2 = new ViaColors2[1];
		if(viaColors2!=null && viaColors2.Length>0) {
			newViaColors2 = new ViaColors2[viaColors2.Length];
		} else {
			newViaColors2 = null;
		}
		
		int count=0;
		for(int i=0;i<x.Length;i++) {
			if(i!=0 && x[i]==x[i-1] && y[i]==y[i-1]) {
				continue;
			}
			newx[count] = x[i];
			newy[count] = y[i];
			newdots[count] = dots[i];
			newAttr[count] = attr[i];
			count++;
		}
		
		if(newViaColors2!=null) {
			for(int i=0;i<viaColors2.Length;i++) {
				newViaColors2[i] = viaColors2[i];
			}
		}
		x = newx;
		y = newy;
		dots = newdots;
		attr = newAttr;
		if(newViaColors2!=null) {
			viaColors2 = newViaColors2;
		}
		
	}
	
	/// <summary>
	/// Shifts every y so the midpoint of its range lands on sizey/2, using integer division. For
	/// sizey 10 and y from 2 to 6, sub is 5 − 4 = 1, giving 3 to 7. normal stores the shift. An
	/// empty y leaves the sentinels in place and skips the shift.
	/// </summary>
	public void Normalize() {
		int maxy=-1;
		int miny=1000;
		for(int i=0;i<y.Length;i++) {
			if(y[i]>maxy)
				maxy=y[i];
			if(y[i]<miny)
				miny=y[i];
		}
		
		int center = sizey/2;
		int sub = center - (maxy+miny)/2;
		
		normal = sub;
		if(maxy!=-1 && miny!=1000) {
			for(int i=0;i<y.Length;i++) {
				y[i]+= sub;
			}
		}
		
		int maxx=-1;
		int minx=1000;
		for(int i=0;i<x.Length;i++) {
			if(x[i]>maxx)
				maxx=x[i];
			if(x[i]<minx)
				minx=x[i];
		}
		
		// Computed in float, so sizex 9 with x from 0 to 4 gives centerx 4.5 and normalx 2.5.
		float centerx = sizex/2f;
		float subx = centerx - (maxx+minx)/2f;
		normalx = subx;
		if(maxx!=-1 && minx!=1000) {
			for(int i=0;i<x.Length;i++) {
			}
		}
	}
}
