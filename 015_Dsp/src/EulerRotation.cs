/*
 * Keeps three rotation angles in radians and builds two 3×3 matrices from them only when needed.
 * Setters and constructors clear matricesValid, and Rotate and RotateInverse call Refresh first
 * when it is false. setMatrix comes from BuildMatrix and getMatrix is its transpose, which undoes
 * the rotation because the matrix is orthogonal. Rotate multiplies a vector by one of the matrices
 * in place. RotateInverse multiplies a chosen matrix by the matrix of the given angles and
 * recovers the combined angles through ExtractAngles.
 */
namespace s3
{

using System;

public class EulerRotation
{
	// base variables
	private bool matricesValid;
	
	// calculated variables
	private readonly double[,] getMatrix=new double[3, 3]; // rotation matrix get3
	private readonly double[,] setMatrix=new double[3, 3]; // rotation matrix set3
	private readonly double[] angles=new double[3]; // rotation vector (for copy/set)
	
	public EulerRotation()
	{
		angles[0]=0.0;
		angles[1]=0.0;
		angles[2]=0.0;
		matricesValid=false;
	}
	public EulerRotation(double[] values)
	{
		angles[0]=(double) (values[0]);
		angles[1]=(double) (values[1]);
		angles[2]=(double) (values[2]);
		matricesValid=false;
	}
	public EulerRotation(double alpha,double beta,double gamma)
	{
		angles[0]=(double) (alpha);
		angles[1]=(double) (beta);
		angles[2]=(double) (gamma);
		matricesValid=false;
	}
	
	// set with vector
	public void SetAngles(double[] values)
	{
		angles[0]=(double) (values[0]);
		angles[1]=(double) (values[1]);
		angles[2]=(double) (values[2]);
		matricesValid=false;
	}
	
	public void SetAngles(double alpha,double beta,double gamma)
	{
		angles[0]=(double) (alpha);
		angles[1]=(double) (beta);
		angles[2]=(double) (gamma);
		matricesValid=false;
	}
	
	// calculate rotation matrix set
	public static void BuildMatrix(double alpha,double beta,double gamma,double[,] matrix)
	{
		double sinAlpha=System.Math.Sin(alpha);
		double cosAlpha=System.Math.Cos(alpha);
		double sinBeta=System.Math.Sin(beta);
		double cosBeta=System.Math.Cos(beta);
		double sinGamma=System.Math.Sin(gamma);
		double cosGamma=System.Math.Cos(gamma);
		
		matrix[0, 0]=cosAlpha*cosGamma-sinBeta*sinAlpha*sinGamma;
		matrix[1, 0]=sinAlpha*cosGamma+sinBeta*cosAlpha*sinGamma;
		// Column 1 depends only on alpha and beta, and entry [2,1] is −sin beta, which
		// ExtractAngles uses to recover beta.
		matrix[2, 0]=cosBeta*sinGamma;
		
		matrix[0, 1]=-cosBeta*sinAlpha;
		matrix[1, 1]=cosBeta*cosAlpha;
		matrix[2, 1]=-sinBeta;
		
		matrix[0, 2]=-cosAlpha*sinGamma-sinBeta*sinAlpha*cosGamma;
		matrix[1, 2]=-sinAlpha*sinGamma+sinBeta*cosAlpha*cosGamma;
		matrix[2, 2]=cosBeta*cosGamma;
	}
	
	// calculate rotation matrix get
	public static void BuildMatrixTransposed(double alpha,double beta,double gamma,double[,] matrix)
	{
		double sinAlpha=System.Math.Sin(alpha);
		double cosAlpha=System.Math.Cos(alpha);
		double sinBeta=System.Math.Sin(beta);
		double cosBeta=System.Math.Cos(beta);
		double sinGamma=System.Math.Sin(gamma);
		double cosGamma=System.Math.Cos(gamma);
		
		// Same entries as BuildMatrix with row and column swapped.
		matrix[0, 0]=cosAlpha*cosGamma-sinBeta*sinAlpha*sinGamma;
		matrix[0, 1]=sinAlpha*cosGamma+sinBeta*cosAlpha*sinGamma;
		matrix[0, 2]=cosBeta*sinGamma;
		
		matrix[1, 0]=-cosBeta*sinAlpha;
		matrix[1, 1]=cosBeta*cosAlpha;
		matrix[1, 2]=-sinBeta;
		
		matrix[2, 0]=-cosAlpha*sinGamma-sinBeta*sinAlpha*cosGamma;
		matrix[2, 1]=-sinAlpha*sinGamma+sinBeta*cosAlpha*cosGamma;
		matrix[2, 2]=cosBeta*cosGamma;
	}
	
	// calculate the rotation angles of the given matrix combined with the rotation for the given angles
	public static void ExtractAngles(double alpha,double beta,double gamma,double[,] matrix,out double resultAlpha,out double resultBeta,out double resultGamma)
	{
		int col, row;
		double cosBeta;
		// product = matrix × rotation(alpha, beta, gamma); the incoming angle parameters are then
		// reused to hold the extracted angles.
		double[,] rotation=new double[3, 3];
		double[,] product=new double[3, 3];
		BuildMatrix(alpha,beta,gamma,rotation);
		for(row=0; row<=2; row++)
		{
			for(col=0; col<=2; col++)
			{
				product[row,col]=matrix[row,0]*rotation[0,col]+matrix[row,1]*rotation[1,col]+matrix[row,2]*rotation[2,col];
			}
		}
		beta=MathUtil.ArcSin(-product[2,1]);
		cosBeta=System.Math.Cos(beta);
		// True when cos beta is negligible next to 1 in double precision. Alpha and gamma then act
		// on the same axis and cannot be separated, so gamma is set to 0 and only alpha is taken
		// from the first column.
		if(1.0+cosBeta==1.0)
		{
			gamma=0.0;
			alpha=-MathUtil.ArcSin(-product[1,0]);
			if(-product[0,0]>0.0)
			{
				alpha=Math.PI-alpha;
			}
		}
		else
		{
			// Dividing by cos beta yields sin alpha; the sign of the cos alpha entry chooses
			// between the arcsine result and π minus it, which gives the right quadrant. Gamma is
			// found the same way from column 0 and entry [2,2].
			alpha=MathUtil.ArcSin(-product[0,1]/cosBeta);
			if(-product[1,1]/cosBeta>0.0)
			{
				alpha=Math.PI-alpha;
			}
			gamma=-MathUtil.ArcSin(-product[2,0]/cosBeta);
			if((product[2,2]/cosBeta)<0.0)
			{
				gamma=Math.PI-gamma;
			}
		}
		resultAlpha=MathUtil.Wrap(alpha,Math.PI);
		resultBeta=MathUtil.Wrap(beta,Math.PI);
		resultGamma=MathUtil.Wrap(gamma,Math.PI);
	
	}
	
	// update rotation matrixes if required
	public void Refresh()
	{
		BuildMatrix(angles[0],angles[1],angles[2],setMatrix);
		BuildMatrixTransposed(angles[0],angles[1],angles[2],getMatrix);
		matricesValid=true;
	}
	
	//calculate a rotation on a vector
	public void Rotate(double[] vector,bool transposed)
	{
		int i;
		// Results go to a separate array because each output row reads all three inputs, and
		// writing into vector row by row would corrupt the later rows.
		double[] result=new double[3];
		if(!matricesValid)
		{
			Refresh();
		}
		if(transposed)
		{
			i=0;
			while(i<3)
			{
				result[i]=getMatrix[i, 0]*vector[0]+getMatrix[i, 1]*vector[1]+getMatrix[i, 2]*vector[2];
				i++;
			}
		}
		else
		{
			i=0;
			while(i<3)
			{
				result[i]=setMatrix[i, 0]*vector[0]+setMatrix[i, 1]*vector[1]+setMatrix[i, 2]*vector[2];
				i++;
			}
		}
		i=0;
		while(i<3)
		{
			vector[i]=result[i];
			i++;
		}
	}
	
	// calculate a rotation on a position
	public void Rotate(ref double x,ref double y,ref double z,bool transposed)
	{
		int i;
		double[] result=new double[3];
		if(!matricesValid)
		{
			Refresh();
		}
		if(transposed)
		{
			i=0;
			while(i<3)
			{
				result[i]=getMatrix[i, 0]*x+getMatrix[i, 1]*y+getMatrix[i, 2]*z;
				i++;
			}
		}
		else
		{
			i=0;
			while(i<3)
			{
				result[i]=setMatrix[i, 0]*x+setMatrix[i, 1]*y+setMatrix[i, 2]*z;
				i++;
			}
		}
		x=result[0];
		y=result[1];
		z=result[2];
	}
	
	// calculate angles for a given matrix
	public void RotateInverse(ref double alpha,ref double beta,ref double gamma,bool transposed)
	{
		double[] result=new double[3];
		if(!matricesValid)
		{
			Refresh();
		}
		if(transposed)
		{
			ExtractAngles(alpha,beta,gamma,getMatrix,out result[0],out result[1],out result[2]);
		}
		else
		{
			ExtractAngles(alpha,beta,gamma,setMatrix,out result[0],out result[1],out result[2]);
		}
		alpha=result[0];
		beta=result[1];
		gamma=result[2];
	}
	
	// calculate rotation angles for a given rotation matrix
	public void RotateInverse(double[] values,bool transposed)
	{
		double[] result=new double[3];
		if(!matricesValid)
		{
			Refresh();
		}
		if(transposed)
		{
			ExtractAngles(values[0],values[1],values[2],getMatrix,out result[0],out result[1],out result[2]);
		}
		else
		{
			ExtractAngles(values[0],values[1],values[2],setMatrix,out result[0],out result[1],out result[2]);
		}
		values[0]=(double) (result[0]);
		values[1]=(double) (result[1]);
		values[2]=(double) (result[2]);
	}

}
}
