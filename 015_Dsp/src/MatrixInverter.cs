/*
 * Inverts a square matrix in place by Gauss-Jordan elimination pivoting on each diagonal element
 * in turn, without row swaps. It returns false at the first zero pivot and leaves the matrix
 * partly transformed. The demo inverts the 2×2 matrix {{1, 2}, {3, 4}}.
 */
namespace s3
{
public class MatrixInverter
{
	public static bool InvertInPlace(ref double[,] matrix)
	{
		int n=matrix.GetLength(0);
		int i, k, j;
		for(k=0; k<n; k++)
		{
			if(matrix[k,k]==0.0)
			{
				return false;
			}
			matrix[k,k]=1.0/matrix[k,k];
			for(i=0; i<n; i++)
			{
				if(i!=k)
				{
					matrix[i,k]=-matrix[i,k]*matrix[k,k];
					for(j=0; j<n; j++)
					{
						if(j!=k)
						{
							matrix[i,j]=matrix[i,j]+matrix[i,k]*matrix[k,j];
						}
					}
				}
			}
			for(i=0; i<n; i++)
			{
				if(i!=k)
				{
					matrix[k,i]=matrix[k,k]*matrix[k,i];
				}
			}
		}
		return true;
	}
	
	internal static void RunDemo()
	{
		double[,] sample=new double[,]{{1.0, 2.0}, {3.0, 4.0}};
		InvertInPlace(ref sample);
	}

}
}
