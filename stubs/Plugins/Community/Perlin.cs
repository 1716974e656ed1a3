// Stand-in for the community Perlin-noise script (headless stand-in): smooth 3D gradient noise, about -1..1, repeatable per instance.
using System;

public class Perlin
{
	private const int Size = 256;
	private readonly int[] m_Perm = new int[Size * 2];

	public Perlin()
	{
		// A fixed shuffle so the same coordinates always give the same value.
		Random random = new Random(1);
		int[] table = new int[Size];
		for (int i = 0; i < Size; i++)
		{
			table[i] = i;
		}
		for (int i = Size - 1; i > 0; i--)
		{
			int j = random.Next(i + 1);
			int tmp = table[i];
			table[i] = table[j];
			table[j] = tmp;
		}
		for (int i = 0; i < Size * 2; i++)
		{
			m_Perm[i] = table[i & (Size - 1)];
		}
	}

	public float Noise(float zX, float zY, float zZ)
	{
		int xi = (int)Math.Floor(zX);
		int yi = (int)Math.Floor(zY);
		int zi = (int)Math.Floor(zZ);
		float x = zX - xi;
		float y = zY - yi;
		float z = zZ - zi;
		xi &= Size - 1;
		yi &= Size - 1;
		zi &= Size - 1;
		float u = Fade(x);
		float v = Fade(y);
		float w = Fade(z);

		int a = m_Perm[xi] + yi;
		int aa = m_Perm[a] + zi;
		int ab = m_Perm[a + 1] + zi;
		int b = m_Perm[xi + 1] + yi;
		int ba = m_Perm[b] + zi;
		int bb = m_Perm[b + 1] + zi;

		float x1 = Lerp(u, Grad(m_Perm[aa], x, y, z), Grad(m_Perm[ba], x - 1, y, z));
		float x2 = Lerp(u, Grad(m_Perm[ab], x, y - 1, z), Grad(m_Perm[bb], x - 1, y - 1, z));
		float y1 = Lerp(v, x1, x2);
		x1 = Lerp(u, Grad(m_Perm[aa + 1], x, y, z - 1), Grad(m_Perm[ba + 1], x - 1, y, z - 1));
		x2 = Lerp(u, Grad(m_Perm[ab + 1], x, y - 1, z - 1), Grad(m_Perm[bb + 1], x - 1, y - 1, z - 1));
		float y2 = Lerp(v, x1, x2);
		return Lerp(w, y1, y2);
	}

	// 6t^5 - 15t^4 + 10t^3: smooth at the lattice points.
	private static float Fade(float zT)
	{
		return zT * zT * zT * (zT * (zT * 6f - 15f) + 10f);
	}

	private static float Lerp(float zT, float zA, float zB)
	{
		return zA + zT * (zB - zA);
	}

	// Dot product with one of twelve edge directions of a cube, picked by the hash.
	private static float Grad(int zHash, float zX, float zY, float zZ)
	{
		switch (zHash % 12)
		{
			case 0: return zX + zY;
			case 1: return -zX + zY;
			case 2: return zX - zY;
			case 3: return -zX - zY;
			case 4: return zX + zZ;
			case 5: return -zX + zZ;
			case 6: return zX - zZ;
			case 7: return -zX - zZ;
			case 8: return zY + zZ;
			case 9: return -zY + zZ;
			case 10: return zY - zZ;
			default: return -zY - zZ;
		}
	}
}
