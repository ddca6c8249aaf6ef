using UnityEngine;

[System.Serializable]
public struct HexCoordinates {

	[SerializeField] private int x, z;

    // 构造函数，用于初始化 x 和 z 坐标.
	public HexCoordinates (int x, int z)
    {
		this.x = x;
		this.z = z;
	}

	public int X
    {
        get { return x; }
	}

	public int Z
    {
        get { return z; }
	}

    // 计算 y 坐标.
	public int Y
    {
        // Cube coordinates keep X + Y + Z = 0. For example X = 2, Z = -1 gives Y = -1.
        get { return -X - Z; }
	}

    // 从偏移坐标系转换成 Hex 坐标系
	public static HexCoordinates FromOffsetCoordinates (int x, int z)
    {
		// Integer division shifts each pair of rows back by one column. Offset (3, 4) gives axial
		// (1, 4). For negative z the division truncates toward zero.
		return new HexCoordinates(x - z/2, z);
	}

    // 从位置信息获取 Hex 坐标系的坐标. 参数 position 为待转换的位置信息.
    public static HexCoordinates FromPosition(Vector3 position)
    {
        // 计算 x, y 和 z 坐标的初始值. 参数 position 为待转换的位置信息.
        float x = position.x / (HexMetrics.innerRadius * 2f);
        float y = -x;

		// 计算 x 和 y 坐标的偏移量. 参数 position 为待转换的位置信息.
		float offset = position.z / (HexMetrics.outerRadius * 3f);
		x -= offset;
		y -= offset;

		// 对 x 和 y 坐标向最近的整数进行四舍五入. 参数 position 为待转换的位置信息.
		int iX = Mathf.RoundToInt(x);
		int iY = Mathf.RoundToInt(y);
		int iZ = Mathf.RoundToInt(-x - y);


        // 如果 x+y+z 不等于 0, 调整 x, y 和 z 坐标的值以保持不变.
        if (iX + iY + iZ != 0)
        {
			float dX = Mathf.Abs(x - iX);
			float dY = Mathf.Abs(y - iY);
			float dZ = Mathf.Abs(-x -y - iZ);

			// Rounding each part on its own can break X + Y + Z = 0. The part with the largest
			// rounding error is rebuilt from the other two. If that part is Y, nothing changes,
			// because Y is not stored.
			if (dX > dY && dX > dZ)
            {
				iX = -iY - iZ;
			}
            else if (dZ > dY)
            {
				iZ = -iX-iY;
			}
		}

		return new HexCoordinates(iX, iZ);
	}

    // ToString方法
    public override string ToString ()
    {
		return "(" +
			X.ToString() + ", " + Y.ToString() + ", " + Z.ToString() + ")";
	}

    // 将 x, y, z 坐标的值以多行文本的形式输出
	public string ToStringOnSeparateLines ()
    {
		return X.ToString() + "\n" + Y.ToString() + "\n" + Z.ToString();
	}
}
